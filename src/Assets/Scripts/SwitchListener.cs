/*
 * Tracks whether every linked switch is active, recomputing the synced activated flag each frame
 * and calling Trigger once each time it changes from inactive to active. Subclasses override
 * Trigger and Update to react.
 */
using UnityEngine;
using Mirror;


public class SwitchListener : ManagedBehaviour
{
    [SyncVar]
    public bool activated;
    public bool activatedLocally;
	public Switch[] switches;

    // Use this for initialization
    protected void Start ()
    {
        activated = allActive();
	}

    /// <summary>
    /// With no array this returns false, and with an empty array it keeps the current activated
    /// value. Null entries are skipped, so only the non-null switches must be active.
    /// </summary>
    public bool allActive()
    {
        if (switches == null)
        {
            return false;
        }
        if (switches.Length == 0)
        {
            return activated;
        }
        foreach (Switch s in switches)
        {
            if (s != null && !s.isActive())
            {
                return false;
            }
        }

        return true;
    }
	
    public virtual void Update()
    {

        Listen();
        if (activated != activatedLocally)
        {
            if (activated)
            {
                Trigger();
            }
            activatedLocally = activated;
        }
    }

    public void Listen()
    {

        bool shouldBeActivated = allActive();

        if (activated != shouldBeActivated)
        {
            activated = shouldBeActivated;
        }

    }

    public virtual void Trigger()
    {
    }
}
