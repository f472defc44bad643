// Stand-in for the Unity engine, written from what the game calls: box colliders as world-aligned
// boxes, raycasts, trigger entry after each fixed step, and layer masks.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal bool Live => enabled && !destroyed && !go.prefab && go.activeInHierarchy;
        internal abstract void World(out Vector3 min, out Vector3 max);

        internal Rigidbody Body()
        {
            for (Transform t = transform; !(t is null); t = t.parentT)
                if (t.go.GetComponent<Rigidbody>() is Rigidbody r) return r;
            return null;
        }
    }

    /// <summary>
    /// Its world box comes from the position and lossy scale; rotation is ignored.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void World(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale, c = transform.position + Vector3.Scale(center, scale), s = Vector3.Scale(size, scale);
            Vector3 half = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// The flag is only stored, and no body in this stub moves under gravity or forces, unlike
        /// Unity's simulated rigidbodies.
        /// </summary>
        public bool isKinematic { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => EngineHost.layers.TryGetValue(layerName, out int layer) ? layer : -1;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = Cast(origin, direction, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
            return !(hitInfo.collider is null);
        }

        /// <summary>
        /// Every layer but the engine's Ignore Raycast (2).
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) => Cast(origin, direction, maxDistance, ~4).ToArray();

        /// <summary>
        /// A ray that starts inside a box does not hit it.
        /// </summary>
        static IEnumerable<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 d = direction.normalized;
            foreach (Collider c in EngineHost.colliders)
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.World(out Vector3 min, out Vector3 max);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (d[i] == 0f)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i]) far = -1f;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near <= far && near >= 0f && near <= maxDistance)
                    yield return new RaycastHit { collider = c, distance = near };
            }
        }

        /// <summary>
        /// Pairs that overlap now and did not at the last check, one a trigger and one with a
        /// Rigidbody on its object or above, tell every active behaviour on both objects.
        /// </summary>
        internal static void Triggers()
        {
            // Only OnTriggerEnter is ever sent here. Unity also sends OnTriggerStay and
            // OnTriggerExit, and sends collision messages for pairs where neither collider is a
            // trigger.
            Collider[] live = EngineHost.colliders.Where(c => c.Live).ToArray();
            Vector3[] min = new Vector3[live.Length], max = new Vector3[live.Length];
            Rigidbody[] bodies = live.Select(c => c.Body()).ToArray();
            for (int i = 0; i < live.Length; i++) live[i].World(out min[i], out max[i]);

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!(a.isTrigger || b.isTrigger) || bodies[i] is null && bodies[j] is null
                        || ReferenceEquals(a.gameObject, b.gameObject) || !(bodies[i] is null) && ReferenceEquals(bodies[i], bodies[j]))
                        continue;
                    if (!(min[i].x < max[j].x && min[j].x < max[i].x && min[i].y < max[j].y && min[j].y < max[i].y && min[i].z < max[j].z && min[j].z < max[i].z))
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            }
            touching = now;
            foreach (var (a, b) in entered)
            {
                Notify(a, b);
                Notify(b, a);
            }
        }

        static void Notify(Collider self, Collider other)
        {
            // Disabled behaviours are skipped here. Unity sends trigger messages to disabled
            // MonoBehaviours as well, so that they can enable themselves in response.
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed && m.isActiveAndEnabled) EngineHost.Call(m, "OnTriggerEnter", other);
        }
    }
}
