using UnityEngine;
using Mirror;

//base of everything a player can interact with: switches, portals and grabbables

public class Interactable : ManagedBehaviour
{
    //0 lets every player use this, else only the player with this number
    public int targetIndex;
    //whether objects (grabbables) may trigger it too
    public bool objectsCanTrigger;

    //for interactables with a Start of their own: sets the managed references (rigidbody, audio)
    public void StartInteractable()
    {
        base.Start();
    }

    //only let the player interact if our target index is compatible
    public bool canUse(int playerNumber)
    {
        return targetIndex == 0 || targetIndex == playerNumber;
    }

    //what happens when the interactor (a player or an object) interacts with this
    public virtual void Interact(GameObject interactor)
    {
    }

    //show or hide that the player is looking at this
    public virtual void Highlight(int playerNumber, bool isOn, GameObject player)
    {
    }

    [ClientRpc]
    public void RpcInteract(GameObject interactor)
    {
        Interact(interactor);
    }
}
