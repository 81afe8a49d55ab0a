// Stand-in for the Unity engine (not Unity itself): a client's scene and its frame loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// One client's scene: its objects, its mouse and its frames. Current is the scene of the client
    /// that is running; the engine's lookups act on it.
    /// </summary>
    public class Scene
    {
        public static Scene Current;

        /// <summary>Runs after each frame of a scene, with that scene running.</summary>
        public static event Action<Scene> FrameEnded;

        internal readonly List<GameObject> roots = new List<GameObject>();
        public Vector3 mousePosition;
        internal readonly bool[] mouseDown = new bool[3];

        /// <summary>Every object of the scene, active or not, parents before children.</summary>
        public IEnumerable<GameObject> Objects => roots.ToList().SelectMany(r => r.Tree());

        /// <summary>A mouse button goes down in the next frame.</summary>
        public void Press(int button) => mouseDown[button] = true;

        /// <summary>Runs the action with this scene's client running.</summary>
        public void Run(Action action)
        {
            Scene last = Current;
            Current = this;
            try
            {
                action();
            }
            finally
            {
                Current = last;
            }
        }

        /// <summary>
        /// One frame: Start for the scripts that have not started, then Update, for the active and
        /// enabled scripts that were in the scene when it began.
        /// </summary>
        public void Frame() => Run(() =>
        {
            List<Behaviour> scripts = Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (Behaviour b in scripts.Where(Running).Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (Behaviour b in scripts.Where(b => Running(b) && b.started))
            {
                b.Call("Update");
            }
            Array.Clear(mouseDown);
            FrameEnded?.Invoke(this);
        });

        static bool Running(Behaviour b) => b.gameObject != null && b.gameObject.activeInHierarchy && b.enabled;
    }
}
