// Stand-in for Unity's 2D physics (Physics2D, Rigidbody2D, Collider2D, BoxCollider2D, Collision2D):
// each frame bodies fall with gravity and move by their velocity, then box colliders are overlap
// tested; a pair that starts touching (one side with a body) gets OnTriggerEnter2D when either is a
// trigger, else OnCollisionEnter2D, on both objects. The only collision response: a body that touches a
// solid (non-trigger) collider rests there, its velocity zero.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Step runs on every Engine.Tick, hooked up at module load. The touching set it keeps from one
    /// frame to the next decides both which pairs get enter messages again and which bodies rest.
    /// An engine reset empties that set.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Bounds WorldBounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y);
                return new Bounds(center, new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y)));
            }
        }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
        }

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // Pairs touching at the end of the last frame.
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.Tick += Step;
            Engine.OnReset += () => touching.Clear();
        }

        private static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (Resting(body))
                {
                    body.velocity = Vector2.zero;
                }
                else if (body.gameObject.activeInHierarchy)
                {
                    body.velocity += gravity * (body.gravityScale * dt);
                    body.transform.position += (Vector3)(body.velocity * dt);
                }
            }

            BoxCollider2D[] boxes = Object.FindObjectsOfType<BoxCollider2D>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    Rigidbody2D bodyA = a.GetComponentInParent<Rigidbody2D>(), bodyB = b.GetComponentInParent<Rigidbody2D>();
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB || !Overlap(a.WorldBounds, b.WorldBounds))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a)))
                    {
                        Enter(a, b);
                    }
                }
            }
            // A pair that stops overlapping just drops out of the set; unlike Unity, no
            // OnTriggerExit2D, OnCollisionExit2D or Stay message is ever sent.
            touching = now;
        }

        private static bool Resting(Rigidbody2D body)
        {
            return touching.Any(pair => !pair.Item1.isTrigger && !pair.Item2.isTrigger
                && (pair.Item1.GetComponentInParent<Rigidbody2D>() == body || pair.Item2.GetComponentInParent<Rigidbody2D>() == body));
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        private static void Enter(BoxCollider2D a, BoxCollider2D b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b), SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a), SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
