/*
 * Shows model1 while the listener is inactive and model2 while it is active, swapping them
 * whenever the activated flag changes.
 */
using UnityEngine;

//could be used for doors, mounting hooks, lifts etc...
public class SwitchTarget : SwitchListener
{

    public GameObject model1;
    public GameObject model2; //switched when activated


    void Start()
    {
        base.Start();
        ChangeModel();
    }

    public void ChangeModel()
    {
        if(model1 != null)
        {
            model1.SetActive(!activated);
        }
        if (model2 != null)
        {
            model2.SetActive(activated);
        }
    }

    public override void Trigger()
    {
        ChangeModel();
    }

    /// <summary>
    /// Unlike the base Update, this calls Trigger on both edges, so the models also swap back when
    /// a switch turns off.
    /// </summary>
    public override void Update()
    {
        Listen();
        if (activated != activatedLocally)
        {
            Trigger();
            activatedLocally = activated;
        }

    }


}
