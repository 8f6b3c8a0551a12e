// Stand-in helper (not Unity API): the physics step of the stand-in, run on StandIn.Engine.OnPhysics
// each frame: moves non-kinematic Rigidbodies, then sends OnTriggerEnter/Stay/Exit(Collider) to both
// objects of every pair of live colliders whose shapes overlap when at least one is a trigger.
// Colliders on one object, or under one Rigidbody, do not trigger each other. As in Unity, a pair that
// ends because a collider was destroyed, disabled or deactivated gets no OnTriggerExit.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        struct Pair
        {
            public Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
        }

        sealed class PairComparer : IEqualityComparer<Pair>
        {
            public bool Equals(Pair x, Pair y)
            {
                return (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
            }

            public int GetHashCode(Pair p)
            {
                return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
            }
        }

        static HashSet<Pair> touching = new HashSet<Pair>(new PairComparer());

        /// <summary>Subscribes the step to the frame loop once (again after the loop drops it).</summary>
        internal static void Hook()
        {
            StandIn.Engine.OnPhysics -= Step;
            StandIn.Engine.OnPhysics += Step;
            StandIn.Engine.OnReset -= Clear;
            StandIn.Engine.OnReset += Clear;
        }

        static void Clear()
        {
            touching = new HashSet<Pair>(new PairComparer());
        }

        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c != null && c.Live) list.Add(c);
            return list;
        }

        static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb != null && rb.gameObject.activeInHierarchy) rb.Step(dt);

            List<Collider> live = LiveColliders();
            var bodies = new Dictionary<Collider, Rigidbody>(ReferenceComparer.Instance);
            foreach (Collider c in live) bodies[c] = c.attachedRigidbody;

            var now = new HashSet<Pair>(new PairComparer());
            for (int i = 0; i < live.Count; i++)
            {
                Collider a = live[i];
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    Rigidbody ra = bodies[a], rb = bodies[b];
                    if (ra != null && ReferenceEquals(ra, rb)) continue;
                    if (a.Overlaps(b)) now.Add(new Pair(a, b));
                }
            }

            var entered = new List<Pair>();
            var stayed = new List<Pair>();
            foreach (Pair p in now)
            {
                if (touching.Contains(p)) stayed.Add(p); else entered.Add(p);
            }
            var exited = new List<Pair>();
            foreach (Pair p in touching)
            {
                if (!now.Contains(p) && p.a.Live && p.b.Live) exited.Add(p);
            }
            touching = now;

            foreach (Pair p in entered) Send(p, "OnTriggerEnter");
            foreach (Pair p in stayed) Send(p, "OnTriggerStay");
            foreach (Pair p in exited) Send(p, "OnTriggerExit");
        }

        /// <summary>The message goes to each collider's object (and its Rigidbody's object, if another).</summary>
        static void Send(Pair p, string message)
        {
            SendTo(p.a, p.b, message);
            SendTo(p.b, p.a, message);
        }

        static void SendTo(Collider self, Collider other, string message)
        {
            if (!self.Live || other == null) return;
            GameObject go = self.gameObject;
            self.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject.activeInHierarchy)
                rb.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }

        sealed class ReferenceComparer : IEqualityComparer<Collider>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Collider x, Collider y) { return ReferenceEquals(x, y); }
            public int GetHashCode(Collider c) { return RuntimeHelpers.GetHashCode(c); }
        }
    }
}
