using UnityEngine;

//script for when player should respawn at the collider's transform

public class RespawnPoint : ManagedBehaviour
{

    //what number in order this point is from the starting point:
    //  the highest priority given to a respawn point is chosen when a player is revived
    public int priority;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider col)
    {
        if(!isLoaded) return;
        if(col.gameObject.tag=="Player")
        {
            PlayerMovement p = (PlayerMovement) col.gameObject.GetComponent(typeof(PlayerMovement));
            if(!p.isLocalPlayer) return;
            p.SetRespawnPoint(transform.position, priority);
        }
    }
}
