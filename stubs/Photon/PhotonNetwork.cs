// Stand-in for Photon PUN 2 and the Photon server (not Photon itself): one room held in this
// process, whose clients are scenes of the engine stand-in, each with its own nickname. Only the
// members that the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Photon.Realtime;

namespace Photon.Realtime
{
    public class Player
    {
        public string NickName;
    }
}

namespace Photon.Pun
{
    public enum RpcTarget { Others }

    /// <summary>Marks a method that photonView.RPC calls.</summary>
    public class PunRPC : Attribute { }

    public struct PhotonMessageInfo { }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    /// <summary>The values that a view's owner writes after its frame; each copy reads them in the same order.</summary>
    public class PhotonStream
    {
        internal readonly List<object> values = new List<object>();
        int read;

        public bool IsWriting { get; internal set; }
        public void SendNext(object value) => values.Add(value);
        public object ReceiveNext() => values[read++];
    }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID { get; internal set; }
        public Player Owner { get; internal set; }
        public bool IsMine => Owner == PhotonNetwork.LocalPlayer;

        /// <summary>Runs the method with these arguments on this view's copies in the other clients' scenes.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters) => PhotonNetwork.Rpc(this, methodName, parameters);
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    public static class PhotonNetwork
    {
        class Client
        {
            public readonly Player player = new Player();
            public Scene scene;
        }

        record Spawn(Client owner, string prefab, int firstViewId, Vector3 position, Quaternion rotation);

        /// <summary>The prefabs by name, in place of the game's Resources folder; the host fills it.</summary>
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<Scene, Client> clients = new Dictionary<Scene, Client>();
        /// <summary>The room's clients in the order they joined; the first is the master client.</summary>
        static readonly List<Client> room = new List<Client>();
        static readonly List<Spawn> spawns = new List<Spawn>();
        static int lastViewId;

        static PhotonNetwork()
        {
            Scene.FrameEnded += Serialize;
        }

        /// <summary>The server forgets its room, its clients and the prefabs, as at a fresh start.</summary>
        public static void Reset()
        {
            Prefabs.Clear();
            clients.Clear();
            room.Clear();
            spawns.Clear();
            lastViewId = 0;
        }

        /// <summary>The client whose scene is running.</summary>
        static Client Me
        {
            get
            {
                if (!clients.TryGetValue(Scene.Current, out Client me))
                {
                    clients[Scene.Current] = me = new Client { scene = Scene.Current };
                }
                return me;
            }
        }

        public static Player LocalPlayer => Me.player;
        public static string NickName { get => Me.player.NickName; set => Me.player.NickName = value; }
        public static bool IsMasterClient => room.FirstOrDefault() == Me;

        public static bool ConnectUsingSettings()
        {
            Callback(Me, target => target.OnConnectedToMaster());
            return true;
        }

        /// <summary>Joins the room; the objects the others instantiated come into this client's scene.</summary>
        public static bool JoinRandomOrCreateRoom()
        {
            Client me = Me;
            room.Add(me);
            foreach (Spawn spawn in spawns)
            {
                Make(spawn, me);
            }
            Callback(me, target => target.OnJoinedRoom());
            return true;
        }

        /// <summary>
        /// The leaver's networked objects go from every scene, then the others hear of it.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            Client me = Me;
            room.Remove(me);
            spawns.RemoveAll(spawn => spawn.owner == me);
            foreach (Client client in room.Append(me))
            {
                client.scene.Run(() =>
                {
                    foreach (PhotonView view in Views(client.scene).Where(v => v.Owner == me.player).ToList())
                    {
                        UnityEngine.Object.Destroy(view.gameObject);
                    }
                });
            }
            foreach (Client client in room)
            {
                Callback(client, target => target.OnPlayerLeftRoom(me.player));
            }
            return true;
        }

        /// <summary>
        /// Clones the prefab into the caller's scene, owned by the caller, and a copy with the same
        /// view ids into every other client's scene.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            Client me = Me;
            var spawn = new Spawn(me, prefabName, lastViewId + 1, position, rotation);
            spawns.Add(spawn);
            GameObject mine = Make(spawn, me);
            lastViewId += Views(mine.Tree()).Count();
            foreach (Client other in room.Where(c => c != me))
            {
                Make(spawn, other);
            }
            return mine;
        }

        static GameObject Make(Spawn spawn, Client client)
        {
            GameObject copy = null;
            client.scene.Run(() => copy = UnityEngine.Object.Instantiate(Prefabs[spawn.prefab], spawn.position, spawn.rotation));
            int id = spawn.firstViewId;
            foreach (PhotonView view in Views(copy.Tree()))
            {
                view.ViewID = id++;
                view.Owner = spawn.owner.player;
            }
            return copy;
        }

        internal static void Rpc(PhotonView view, string methodName, object[] parameters)
        {
            Client me = Me;
            foreach (Client other in room.Where(c => c != me).ToList())
            {
                other.scene.Run(() =>
                {
                    foreach (PhotonView copy in Views(other.scene).Where(v => v.ViewID == view.ViewID).ToList())
                    {
                        copy.gameObject.SendMessage(methodName, parameters);
                    }
                });
            }
        }

        /// <summary>After a client's frame, each view it owns writes its observed scripts and the copies read them.</summary>
        static void Serialize(Scene scene)
        {
            if (!clients.TryGetValue(scene, out Client me) || !room.Contains(me))
            {
                return;
            }
            var written = new Dictionary<int, PhotonStream>();
            foreach (PhotonView view in Views(scene).Where(v => v.Owner == me.player))
            {
                written[view.ViewID] = Observe(view, new PhotonStream { IsWriting = true });
            }
            foreach (Client other in room.Where(c => c != me))
            {
                other.scene.Run(() =>
                {
                    foreach (PhotonView copy in Views(other.scene).Where(v => written.ContainsKey(v.ViewID)).ToList())
                    {
                        var stream = new PhotonStream();
                        stream.values.AddRange(written[copy.ViewID].values);
                        Observe(copy, stream);
                    }
                });
            }
        }

        static PhotonStream Observe(PhotonView view, PhotonStream stream)
        {
            foreach (IPunObservable observed in view.GetComponents<IPunObservable>())
            {
                observed.OnPhotonSerializeView(stream, new PhotonMessageInfo());
            }
            return stream;
        }

        static IEnumerable<PhotonView> Views(Scene scene) => Views(scene.Objects);
        static IEnumerable<PhotonView> Views(IEnumerable<GameObject> objects) => objects.SelectMany(g => g.GetComponents<PhotonView>());

        /// <summary>Calls the callback on each MonoBehaviourPunCallbacks of the client's scene, with that client running.</summary>
        static void Callback(Client client, Action<MonoBehaviourPunCallbacks> call) =>
            client.scene.Run(() =>
            {
                foreach (MonoBehaviourPunCallbacks target in UnityEngine.Object.FindObjectsOfType<MonoBehaviourPunCallbacks>())
                {
                    call(target);
                }
            });
    }
}
