using UnityEngine;

//script that patrol targets should have

public class PatrolPoint : ManagedBehaviour
{
    //what number in order this point is from the starting point:
    //  i.e. "1" would be the starting target. The highest priority given to a patrol point 
    //  is chosen when a zombie is deciding where to go next should that target be deleted
    public int priority;
    private void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    //do something if this point is hit by a zombie's collider (meaning they have reached the target)
    void OnTriggerEnter(Collider col)
    {
        print("patrol collision");
        
        if(!isLoaded) return;
		if (col.gameObject.tag == "Monster")
		{
			//tell the corresponding zombie script to search for the next target
            print("monster at target");
		
			((Zombie) col.gameObject.GetComponent(typeof(Zombie))).updateNextTarget();
		}

    }
}
