using UnityEngine;

//once the scene holds the game manager, its networked objects count as loaded (see ManagedBehaviour)

public class GameManager : MonoBehaviour
{
}
