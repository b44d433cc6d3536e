// Stand-in for the Unity engine (not Unity; written from src/'s calls): 2D physics only as far as the menu tiles use it.
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float fraction;

        /// <summary>
        /// The collider's body as it is now, so a body added after the cast is found.
        /// </summary>
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    /// <summary>
    /// No collisions: bodies move by their velocity and slow by their drag until they sleep; a hinge
    /// pulls its connected body's anchor onto itself.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>
        /// Finds an enabled collider under the origin on a layer of the mask (the last made, when
        /// several are); the direction and distance are not followed.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(origin))
                {
                    hit.collider = c;
                    hit.point = origin;
                }
            return hit;
        }

        internal static void Simulate(float dt)
        {
            if (dt <= 0)
                return;
            foreach (HingeJoint2D j in Object.FindObjectsOfType<HingeJoint2D>())
                if (j.enabled && j.connectedBody)
                {
                    Transform b = j.connectedBody.transform;
                    Vector2 anchor = b.TransformPoint(j.connectedAnchor);
                    j.connectedBody.velocity = ((Vector2)j.transform.position - anchor) / dt;
                }
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                if (!body.isKinematic && !body.sleeping)
                {
                    body.transform.position += (Vector3)(body.velocity * dt);
                    body.velocity /= 1 + body.drag * dt;
                    body.sleeping = body.velocity.sqrMagnitude < 1e-4f;
                }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }

        public abstract bool OverlapPoint(Vector2 point);
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField]
        float circleRadius = -1;

        /// <summary>
        /// Unless set, half the larger side of the SpriteRenderer's sprite (0.5 without one).
        /// </summary>
        public float radius
        {
            get
            {
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                if (circleRadius < 0)
                    circleRadius = sr != null && sr.sprite != null ? Mathf.Max(sr.sprite.rect.width, sr.sprite.rect.height) / 2 : 0.5f;
                return circleRadius;
            }
            set { circleRadius = value; }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            return Vector2.Distance(transform.position, point) <= radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }
    }

    public class Rigidbody2D : Component
    {
        Vector2 v;
        internal bool sleeping;
        public float drag, angularDrag = 0.05f, gravityScale = 1;
        public bool isKinematic;

        /// <summary>
        /// Setting it wakes the body.
        /// </summary>
        public Vector2 velocity
        {
            get { return v; }
            set
            {
                v = value;
                sleeping = false;
            }
        }

        /// <summary>
        /// A force over one fixed step on a body of mass 1.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            velocity += force * Time.fixedDeltaTime;
        }

        public bool IsSleeping()
        {
            return sleeping;
        }
    }

    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Vector2 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }
}
