// Stand-in for Unity's physics, without dynamics: Rigidbody.MovePosition sets the position and
// forces are only recorded. After each frame the colliders' world boxes are tested for overlap to
// send the trigger and collision messages, and RaycastAll crosses the same boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1;

        /// <summary>The sum of the forces added so far: the stand-in does not move the body by them.</summary>
        public Vector3 addedForce { get; private set; }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void AddForce(Vector3 force) => addedForce += force;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        internal abstract (Vector3 min, Vector3 max) WorldBox();
    }

    /// <summary>Its world box is axis-aligned: centre and size times the lossy scale, rotation left out.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3 min, Vector3 max) WorldBox()
        {
            var scale = transform.lossyScale;
            var half = new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)) / 2;
            var middle = transform.TransformPoint(center);
            return (middle - half, middle + half);
        }
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;

        internal Collision(Collider other) => collider = other;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        private static Collider[] ActiveColliders() =>
            Scene.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().ToArray();

        /// <summary>A pair with a trigger gets OnTriggerEnter, OnTriggerStay while it overlaps and
        /// OnTriggerExit when it parts; two solid colliders get OnCollisionEnter when they meet.
        /// A pair that ends because one side left the scene gets no message, as in Unity.</summary>
        internal static void Simulate()
        {
            var colliders = ActiveColliders();
            var boxes = colliders.Select(c => c.WorldBox()).ToArray();
            var touching = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Length; i++)
            {
                for (var j = i + 1; j < colliders.Length; j++)
                {
                    if (Overlap(boxes[i], boxes[j])) touching.Add((colliders[i], colliders[j]));
                }
            }
            foreach (var (a, b) in touching)
            {
                var wasTouching = _touching.Contains((a, b)) || _touching.Contains((b, a));
                if (a.isTrigger || b.isTrigger) SendBoth(a, b, wasTouching ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!wasTouching) SendBoth(a, b, "OnCollisionEnter");
            }
            foreach (var (a, b) in _touching)
            {
                if ((a.isTrigger || b.isTrigger) && a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy &&
                    !touching.Contains((a, b)) && !touching.Contains((b, a)))
                {
                    SendBoth(a, b, "OnTriggerExit");
                }
            }
            _touching = touching;
        }

        private static void SendBoth(Collider a, Collider b, string message)
        {
            var collision = message == "OnCollisionEnter";
            Scene.SendToObject(a.gameObject, message, collision ? new Collision(b) : (object) b);
            Scene.SendToObject(b.gameObject, message, collision ? new Collision(a) : (object) a);
        }

        private static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y &&
            a.min.z < b.max.z && b.min.z < a.max.z;

        /// <summary>Every box the ray enters within maxDistance; boxes it starts inside are not hit.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var collider in ActiveColliders())
            {
                var (min, max) = collider.WorldBox();
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                foreach (var (o, d, lo, hi) in new[] { (origin.x, dir.x, min.x, max.x), (origin.y, dir.y, min.y, max.y), (origin.z, dir.z, min.z, max.z) })
                {
                    if (Math.Abs(d) < 1e-9f)
                    {
                        if (o < lo || o > hi) far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = collider });
                }
            }
            return hits.ToArray();
        }
    }
}
