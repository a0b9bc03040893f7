// Stand-in for Unity's physics: box colliders, rigidbodies moved by their velocity each fixed step,
// and OnTriggerEnter when a trigger box comes to overlap another box.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>An axis-aligned box: center and size in local space, scaled by the object's lossy scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>Velocity is taken in the object's rotation frame, so a rotated projectile flies forward.</summary>
        public bool useLocalVelocity;
    }

    public static partial class EngineHost
    {
        static void StepPhysics()
        {
            var live = objects.Where(go => go.inScene && go.activeInHierarchy).ToList();
            foreach (GameObject go in live)
                foreach (Rigidbody rb in go.components.OfType<Rigidbody>().ToArray())
                {
                    Vector3 v = rb.useLocalVelocity ? go.transform.rotation * rb.velocity : rb.velocity;
                    // No gravity or drag acts here, unlike a Unity Rigidbody, whose useGravity is
                    // on by default; the position only moves by velocity times the fixed step.
                    go.transform.position += v * Time.fixedDeltaTime;
                }
            var boxes = live.SelectMany(go => go.components.OfType<BoxCollider>()).Where(b => b.enabled && !b.destroyed)
                .Select(b => (box: b, min: Corner(b, -0.5f), max: Corner(b, 0.5f))).ToList();
            var now = new HashSet<(int, int)>();
            var entered = new List<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i];
                    var b = boxes[j];
                    // Unity raises trigger messages only when one of the pair has a Rigidbody, but
                    // this stub takes any pair where at least one box is a trigger, and it sends
                    // no OnTriggerStay or OnTriggerExit.
                    if (!a.box.isTrigger && !b.box.isTrigger) continue;
                    if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
                    var key = (a.box.id, b.box.id);
                    now.Add(key);
                    if (!contacts.Contains(key)) entered.Add((a.box, b.box));
                }
            contacts = now;
            foreach (var (a, b) in entered)
            {
                SendTrigger(a, b);
                SendTrigger(b, a);
            }
        }

        static Vector3 Corner(BoxCollider b, float sign)
        {
            Vector3 scale = b.transform.lossyScale;
            Vector3 size = Vector3.Scale(b.size, new Vector3(System.Math.Abs(scale.x), System.Math.Abs(scale.y), System.Math.Abs(scale.z)));
            Vector3 c = b.transform.position + Vector3.Scale(b.center, scale);
            return c + new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)) * sign;
        }

        static void SendTrigger(Collider self, Collider other)
        {
            if (self.destroyed || other.destroyed || !self.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (mb.awoken && !mb.destroyed) Call(mb, "OnTriggerEnter", typeof(Collider), other);
        }
    }
}
