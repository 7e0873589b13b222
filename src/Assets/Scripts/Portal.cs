using UnityEngine;

/** Portal: child of interactable class, this will teleport objects to the partner portal's location
**/

public class Portal : Interactable
{
    public Portal partnerPortal;


    // Start is called before the first frame update
    void Start()
    {
        
        base.Start(); //should set py references and other variables
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        
        //anything to do with gravity
        base.FixedUpdate();
    }

    //Teleport the interactor to the partner portal's location 
    public override void Interact(GameObject player)
    {
        print("Interaction with portal"); 
        //return if partner is non existent
        if(partnerPortal == null) return;
        
        //check what object is trying to interact with the portal
        if(isValidInteractor(player))
        {
            teleportToPartner(player);
        }
        
        
    }

    //getter for gravity of portal object
    public float getGravity()
    {
        return gravity;
    }

    public void SetMaterial()
    {
        
    }

    //return the transform of its partner object
    public Transform partnerTransform()
    {
        return partnerPortal.gameObject.transform;
    }


    //returns this portal's partner gravity dir, which should be opposite in most cases
    public float partnerGravityDir()
    {
        return partnerPortal.gravityDir();
    }

    

    //move the interactable object to the portal's partner's location
    void teleportToPartner(GameObject interactor)
    {
        PlayerMovement pm = interactor.GetComponent<PlayerMovement>();
        print("teleporting...");
        print(pm);
        if(pm==null) return;
        Transform partner = partnerPortal.gameObject.transform;
        Vector3 teleportLoc = partner.position + partner.forward*1.5f + partner.up*2.5f;
        interactor.gameObject.transform.position= teleportLoc;
        interactor.gameObject.transform.rotation = partner.rotation;
        if(partnerPortal.gravityDir()!=pm.gravityDir())   pm.CmdFlipGravity();
    }

    //check if the interactor is valid to be teleported
    bool isValidInteractor(GameObject interactor)
    {
        PlayerMovement pm = interactor.GetComponent<PlayerMovement>();
        if(pm!=null && pm.isLocalPlayer)
        {
            int id = pm.playerNumber;
            //only let the player interact if our target index is compatible
            if(canUse(id)) return true;
        }
        else if(interactor.GetComponent<Grabbable>()!=null || objectsCanTrigger)  return true;
        
        return false;
        
    }

    
}
