using UnityEngine;

//something that hurts players, such as a zombie

public class Hazzard : ManagedBehaviour
{
    //0 hurts every player, else only the player with this number
    public int targetIndex;

    public bool canHurt(int playerNumber)
    {
        return targetIndex == 0 || targetIndex == playerNumber;
    }
}
