// Stand-in for Unity (UnityEngine): physics without a simulation. Rigidbodies move by their
// velocity at each fixed step (with gravity); contacts are not computed but reported by the host
// through Physics.ReportContact, which sends the collision and trigger messages.

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse }

    public enum RigidbodyConstraints { None, FreezePositionY }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>Force and Acceleration act over one fixed step, Impulse at once; the mass is 1.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force; break;
            }
        }

        // One fixed step: gravity, frozen axes, then the move.
        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            Vector3 v = velocity;
            if (useGravity) v.y += -9.81f * dt;
            if (constraints == RigidbodyConstraints.FreezePositionY) v.y = 0f;
            velocity = v;
            transform.position += v * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    /// <summary>What OnCollisionEnter/OnCollisionStay receive: the other object.</summary>
    public class Collision
    {
        internal Collision(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; }
    }

    public static class Physics
    {
        /// <summary>Sends OnCollisionEnter/OnCollisionStay (a Collision naming the other object) or
        /// OnTriggerEnter/OnTriggerStay (the other's Collider) at once to the enabled scripts of a,
        /// then of b. Nothing when either is not live and active, or has a disabled Collider. For a
        /// trigger both need a Collider (an error is logged otherwise).</summary>
        public static void ReportContact(GameObject a, GameObject b, bool trigger, bool stay = false)
        {
            if (!Live(a) || !Live(b)) return;
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            if ((ca != null && !ca.enabled) || (cb != null && !cb.enabled)) return;
            if (trigger)
            {
                if (ca == null || cb == null)
                {
                    Debug.LogError("Physics.ReportContact: trigger between '" + a.name + "' and '" + b.name + "' needs a Collider on both.");
                    return;
                }
                string message = stay ? "OnTriggerStay" : "OnTriggerEnter";
                Deliver(a, message, cb);
                Deliver(b, message, ca);
            }
            else
            {
                string message = stay ? "OnCollisionStay" : "OnCollisionEnter";
                Deliver(a, message, new Collision(b));
                Deliver(b, message, new Collision(a));
            }
        }

        private static bool Live(GameObject go) => go != null && go.IsLive && go.activeInHierarchy;

        private static void Deliver(GameObject go, string message, object arg)
        {
            if (!Live(go)) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabledState && !mb.destroyed) Engine.Send(mb, message, arg);
        }
    }
}
