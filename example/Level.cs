// The host's scenes, built in code as Unity would load them from its scene files: scene 0 is the main
// menu, scene 1 the level. Materials and sounds are named placeholders. Building the level also starts
// the host: its networked objects are spawned, the player as the local player of connection 0.
using Mirror;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Level
{
    /// <summary>
    /// Each scene index needs a builder before it is loaded, because SceneManager.LoadScene looks
    /// the index up in builders directly.
    /// </summary>
    public static void Register()
    {
        SceneManager.builders[0] = Menu;
        SceneManager.builders[1] = Build;
    }

    static void Menu()
    {
        new GameObject("LoadText").AddComponent<Text>();
        new GameObject("Menu").AddComponent<MenuScript>();
    }

    /// <summary>
    /// Every object is created and wired first, and the spawn loop runs last. This way each
    /// networked object's references, such as switches, partner portal and patrol points, are set
    /// before NetworkServer.Spawn starts it.
    /// </summary>
    static void Build()
    {
        // Centred at y -0.5 and 1 high, the floor's top is at y 0 and it spans x -5 to 5. By the
        // same sums, the ceiling's underside is at y 6.
        box("Floor", 0, -0.5f, 10, 10, 1, 30); // the floor ends at z = 25
        box("Ceiling", 0, 6.5f, 10, 10, 1, 30);
        new GameObject("GameManager").AddComponent<GameManager>();
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();
        new GameObject("Reticule").AddComponent<SpriteRenderer>();
        new GameObject("ReticuleText").AddComponent<Text>();

        // The player is 2 high and centred at y 1, so its feet rest on the floor top at y 0.
        GameObject player = box("Player", 0, 1, 0, 1, 2, 1);
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        // Grabbable.Update looks this child up by the name Viewpoint to carry held items, so the
        // name must stay. It sits 0.5 above the player's centre.
        child("Viewpoint", player, 0.5f);
        PlayerMovement movement = networked<PlayerMovement>(player);
        movement.interactSoundSuccess = clip("interact");
        movement.interactSoundFailure = clip("failure");
        movement.deathSound = clip("death");
        movement.jumpSound = clip("jump");

        Switch hand = button("Switch", 0, 2);
        box("Table", 0, 0.625f, 5, 1, 1.25f, 1);
        // The table's top is at 1.25 (0.625 plus half of 1.25), so this 0.5 cube centred at 1.5
        // rests exactly on it.
        GameObject key = box("Key", 0, 1.5f, 5, 0.5f, 0.5f, 0.5f);
        key.layer = 3;
        key.AddComponent<Rigidbody>();
        // The id 1 matches the KeyedSwitch's itemId below, which pairs this key with that switch.
        networked<Grabbable>(key).itemId = 1;
        Switch keyed = button("KeyedSwitch", 1.5f, 8);
        keyed.objectsCanTrigger = true;
        keyed.itemId = 1;
        // It is made a trigger so the physics step reports the player entering it instead of
        // pushing the player out.
        networked<RespawnPoint>(box("RespawnPoint", 1.5f, 1, 6, 2, 2, 0.5f, true)).priority = 1;

        GameObject doorway = new GameObject("Door");
        doorway.transform.position = new Vector3(-3, 1.5f, 10);
        SwitchTarget door = networked<SwitchTarget>(doorway);
        door.switches = new[] { hand, keyed };
        door.model1 = child("DoorClosed", doorway, 0);
        door.model2 = child("DoorOpen", doorway, 0);

        Portal near = portal("PortalA", 1.5f, 1.5f, 11, 0, -10);
        // Three high and centred at y 4.5, this box spans y 3 to 6, so its top meets the ceiling's
        // underside. Its gravity has the opposite sign to PortalA's.
        Portal far = portal("PortalB", 0, 4.5f, 20, 180, 10); // upside down under the ceiling
        near.partnerPortal = far;
        far.partnerPortal = near;

        GameObject monster = box("Zombie", -3, 1, 16, 0.6f, 2, 0.6f);
        monster.AddComponent<Rigidbody>();
        monster.AddComponent<Animator>();
        monster.AddComponent<NavMeshAgent>();
        monster.AddComponent<NetworkAnimator>();
        AudioSource groan = monster.AddComponent<AudioSource>();
        groan.clip = clip("groan");
        Zombie zombie = networked<Zombie>(monster);
        zombie.ZombieSound = groan;
        // Both points sit on x -3 with the zombie, at z 14 and z 20, on either side of its start
        // at z 16.
        zombie.patrolPointArray = new[] { patrolPoint(14), patrolPoint(20) };

        // Only the player is given a connection, so NetworkServer.Spawn marks it alone as local
        // player and runs its OnStartLocalPlayer. Every other object is spawned with null.
        foreach (NetworkIdentity identity in Engine.Find<NetworkIdentity>())
            NetworkServer.Spawn(identity.gameObject, identity.gameObject == player ? new NetworkConnection(0) : null);
    }

    // an object with a box collider of that size
    static GameObject box(string name, float x, float y, float z, float width, float height, float depth, bool trigger = false)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, z);
        Collider collider = o.AddComponent<Collider>();
        collider.size = new Vector3(width, height, depth);
        collider.isTrigger = trigger;
        return o;
    }

    static GameObject child(string name, GameObject parent, float height)
    {
        var o = new GameObject(name);
        o.transform.parent = parent.transform;
        o.transform.localPosition = new Vector3(0, height, 0);
        return o;
    }

    static T networked<T>(GameObject o) where T : Component
    {
        o.AddComponent<NetworkIdentity>();
        return o.AddComponent<T>();
    }

    static AudioClip clip(string name) => new AudioClip { name = name };

    static Material material(string name) => new Material { name = name };

    // a switch panel that the player can walk through
    static Switch button(string name, float x, float z)
    {
        GameObject o = box(name, x, 1.5f, z, 1, 1, 0.2f, true);
        o.layer = 3;
        o.AddComponent<Renderer>().material = material(name + "Off");
        o.AddComponent<AudioSource>().clip = clip("click");
        Switch s = networked<Switch>(o);
        s.highlightedMaterial = material(name + "Highlighted");
        s.activeMaterial = material(name + "On");
        return s;
    }

    static Portal portal(string name, float x, float y, float z, float roll, float gravity)
    {
        GameObject o = box(name, x, y, z, 2, 3, 0.2f);
        o.layer = 3;
        o.transform.rotation = Quaternion.Euler(0, 0, roll);
        Portal p = networked<Portal>(o);
        p.gravity = gravity;
        return p;
    }

    /// <summary>
    /// A 0.2 trigger cube at y 0.1 spans y 0 to 0.2, so it sits on the floor top. It is networked
    /// so that it is spawned too.
    /// </summary>
    static PatrolPoint patrolPoint(float z) => networked<PatrolPoint>(box("PatrolPoint", -3, 0.1f, z, 0.2f, 0.2f, 0.2f, true));
}
