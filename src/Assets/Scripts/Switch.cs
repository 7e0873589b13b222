/*
 * A networked switch that a local player toggles by interacting, or that a matching grabbable item
 * latches on by entering its trigger. Player toggles go through CmdSetActive so the server flips
 * the synced active flag. Item hits are checked, then broadcast through RpcTrigger, which drops
 * the item above the switch and sets grabbableActivated, after which Interact ignores players and
 * highlighting stays off. FixedUpdate picks the material again on every physics step.
 */
using UnityEngine;
using Mirror;

public class Switch : Interactable
{
    [SyncVar]
    public bool active;

    public Material highlightedMaterial;
    public Material activeMaterial;
    private Material startMaterial;
    private Renderer rend;

    private bool highlighted;
    private bool grabbableActivated;

    public int itemId = -1;

    public void Start()
    {
        StartInteractable();
        rend = GetComponent<Renderer>();
        // Kept so SetMaterial can go back to the original look when neither highlighted nor
        // active.
        startMaterial = rend.material;
    }

    public void SetActive(bool isActive)
    {
        // The sound plays only on a real change, not when the same value is set again.
        if (active != isActive)
        {
            active = isActive;
            playDefaultSound();
        }
    }

    //can be aquired and used
    public override void Interact(GameObject interactor)
    {
        if (grabbableActivated)
        {
            return;
        }

        PlayerMovement player = interactor.GetComponent<PlayerMovement>();

        if (player != null)
        {
            // Only the interactor's own client sends the command, so one press is not sent by
            // every client.
            if (!player.isLocalPlayer)
            {
                return;
            }
            int playerNumber = player.playerNumber;

            if (canUse(playerNumber))
            {
                print("interacting");
                // grabbableActivated is always false here after the early return, so this sends
                // !active, a plain toggle.
                CmdSetActive(!active || grabbableActivated);
            }

        }

    }

    //the server changes the synced flag, so every player sees it
    [Command(requiresAuthority = false)]
    public void CmdSetActive(bool isActive)
    {
        SetActive(isActive);
    }

    private void OnTriggerEnter(Collider col)
    {

        // Once the switch is active, items that enter the trigger are ignored.
        if (active)
        {
            return;
        }

        
        Grabbable item = col.gameObject.GetComponent<Grabbable>();

        if (item != null)
        {
            if (canUseGrabbable(item))
            {
                // The server broadcasts directly, while a client asks the server, which checks the
                // item again before broadcasting.
                if (isServer)
                {
                    RpcTrigger(col.gameObject);
                }
                else
                {
                    CmdTrigger(col.gameObject);
                }
                

            }
            
                    
        }
    }

    [Command(requiresAuthority = false)]
    public void CmdTrigger(GameObject gameObj)
    {
        print("CmdTrigger");
        if (gameObj == null)
        {
            return;
        }

        Grabbable item = gameObj.GetComponent<Grabbable>();
        if (!canUseGrabbable(item))
        {
            return;
        }

        RpcTrigger(gameObj);
    }

    [ClientRpc]
    public void RpcTrigger(GameObject gameObj)
    {
        print("rpc trigger");
        Grabbable item = gameObj.GetComponent<Grabbable>();
        item.ungrab();

        // The item is moved to the switch and then raised 2 units on the y axis.
        item.transform.position = transform.position;
        item.transform.position += new Vector3(0f, 2f, 0f);
        SetActive(true);
        grabbableActivated = true;
        print("switch activated");


    }

    private bool canUseGrabbable(Grabbable item)
    {
        

        if (item == null || !objectsCanTrigger)
        {
            return false;
        }

        // With the default itemId of -1, no item can match, so objects never trigger this switch.
        if (itemId > -1 && itemId == item.getItemId())
        {
            return true;
        }

        return false;
    }

    public void SetMaterial()
    {
        Material mat;
        // Highlight wins over the active material when both apply.
        if (highlighted && highlightedMaterial != null)
        {
            mat = highlightedMaterial;
        }
        else if (active && activeMaterial != null)
        {
            mat = activeMaterial;
        }
        else
        {
            mat = startMaterial;
        }
        rend.material = mat;
    }

    public override void Highlight(int playerNumber, bool isOn, GameObject player)
    {      
        highlighted = isOn && (canUse(playerNumber) && !grabbableActivated);
    }

    public bool isActive()
    {
        return active;
    }

    public void FixedUpdate()
    {
        base.FixedUpdate();
        // The material is reset every fixed step instead of only when a state changes.
        SetMaterial();
    }

}
