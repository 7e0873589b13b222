using UnityEngine;

using UnityEngine.UI;
using Mirror;

/*
 * Player class
 */

public class Player : ManagedBehaviour
{
    public int playerNumber;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void OnStartLocalPlayer()
    {
        //never reaches here if not the local player

    }

}
