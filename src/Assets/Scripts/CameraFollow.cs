using UnityEngine;

//script for the main camera: follows its target, seen from the target (first person) or from behind it (third person)

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public bool firstPerson = true;
    //where the camera stands from the target in third person
    public float distanceBehind = 4f;
    public float heightAbove = 1.5f;

    public void setTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void changePerspective()
    {
        firstPerson = !firstPerson;
    }

    // Update is called once per frame
    void Update()
    {
        if(target == null) return;
        transform.rotation = target.rotation;
        transform.position = target.position;
        if(!firstPerson) transform.position += target.up*heightAbove - target.forward*distanceBehind;
    }
}
