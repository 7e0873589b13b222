// Stand-in for Mirror (not Mirror's code), in host mode: server and client are one process, so commands
// and client calls run where they are called, and synced values are plain fields.
using System;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public class CommandAttribute : Attribute
    {
        public bool requiresAuthority = true;
    }

    public class ClientRpcAttribute : Attribute
    {
    }

    public class SyncVarAttribute : Attribute
    {
    }

    public class NetworkConnection
    {
        public int connectionId;
        public NetworkConnection(int connectionId) => this.connectionId = connectionId;
    }

    public class NetworkIdentity : Component
    {
        public NetworkConnection connectionToClient; // on the server: the connection of the client that owns it
        public bool isLocalPlayer;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer => true;
        public bool isLocalPlayer => GetComponent<NetworkIdentity>()?.isLocalPlayer == true;
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
    }

    public class NetworkAnimator : NetworkBehaviour
    {
        public void SetTrigger(string name) => GetComponent<Animator>().SetTrigger(name);
    }

    public static class NetworkServer
    {
        // spawns a networked object as a client sees it; with a connection, as that connection's local player
        public static void Spawn(GameObject obj, NetworkConnection connection = null)
        {
            Engine.start(obj);
            NetworkBehaviour[] behaviours = obj.components.OfType<NetworkBehaviour>().ToArray();
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            identity.connectionToClient = connection;
            foreach (NetworkBehaviour b in behaviours) b.OnStartServer();
            foreach (NetworkBehaviour b in behaviours) b.OnStartClient();
            if (connection == null) return;
            identity.isLocalPlayer = true;
            foreach (NetworkBehaviour b in behaviours) b.OnStartLocalPlayer();
        }
    }
}
