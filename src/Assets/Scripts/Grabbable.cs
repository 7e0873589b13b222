using UnityEngine;

//an item that a player can pick up, carry in front of them and put down again

public class Grabbable : Interactable
{
    //which keyed switch this item can trigger
    public int itemId;
    //how far in front of the holder's view the item is carried
    public float holdDistance = 1.5f;
    public PlayerMovement holder;

    public int getItemId()
    {
        return itemId;
    }

    //pick the item up, or put it down if it is held
    public override void Interact(GameObject interactor)
    {
        PlayerMovement player = interactor.GetComponent<PlayerMovement>();
        if(player == null) return;
        if(holder != null)
        {
            ungrab();
            return;
        }
        holder = player;
        player.setHeldItem(gameObject);
    }

    //let go of the item, so its holder no longer holds it
    public void ungrab()
    {
        if(holder != null) holder.setHeldItem(null);
        holder = null;
    }

    //a held item goes along in front of its holder's view
    void Update()
    {
        if(holder == null) return;
        Transform view = holder.transform.Find("Viewpoint");
        transform.position = view.position + view.forward*holdDistance;
        if(baseRb != null) baseRb.velocity = Vector3.zero;
    }
}
