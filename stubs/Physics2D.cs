// Stand-in for the Unity engine's 2D physics (UnityEngine): box overlaps of enabled colliders,
// trigger and collision messages by name to both objects, bodies moved by their velocity and
// put back out of solid colliders that have no body.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Every collider, capsule included, is an axis-aligned box of this size at its object's
        /// position, with offset, scale and rotation ignored, unlike Unity's shapes.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class CapsuleCollider2D : Collider2D { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public void AddForce(Vector2 force) => velocity = new Vector2(velocity.x + force.x * Time.deltaTime, velocity.y + force.y * Time.deltaTime);
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
            {
                ignored.Add(pair);
            }
            else
            {
                ignored.Remove(pair);
            }
        }

        internal static void Simulate()
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                // Velocity changes only through AddForce: there is no gravity or drag, unlike
                // Unity's default dynamic body.
                body.transform.position = new Vector2(body.transform.position.x + body.velocity.x * Time.deltaTime, body.transform.position.y + body.velocity.y * Time.deltaTime);
            }
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector2 pa = a.transform.position, pb = b.transform.position;
                    float overlapX = (a.size.x + b.size.x) / 2 - Math.Abs(pa.x - pb.x);
                    float overlapY = (a.size.y + b.size.y) / 2 - Math.Abs(pa.y - pb.y);
                    // Pairs with no Rigidbody2D at all still touch and get messages, unlike Unity,
                    // which needs a body on one of them.
                    if (overlapX <= 0 || overlapY <= 0 || ignored.Contains((Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer))))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    bool started = !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (started)
                        {
                            Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                            Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                        }
                        // Triggers send only the enter message, never stay or exit, unlike Unity.
                        continue;
                    }
                    Vector2 point = new Vector2((pa.x + pb.x) / 2, (pa.y + pb.y) / 2);
                    PushOut(a, b, overlapX, overlapY);
                    PushOut(b, a, overlapX, overlapY);
                    foreach (string message in started ? new[] { "OnCollisionEnter2D", "OnCollisionStay2D" } : new[] { "OnCollisionStay2D" })
                    {
                        Engine.Send(a.gameObject, message, Hit(b, point));
                        Engine.Send(b.gameObject, message, Hit(a, point));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p) && !p.Item1.isTrigger && !p.Item2.isTrigger))
            {
                if (a.alive && b.alive)
                {
                    Engine.Send(a.gameObject, "OnCollisionExit2D", Hit(b, a.transform.position));
                    Engine.Send(b.gameObject, "OnCollisionExit2D", Hit(a, b.transform.position));
                }
            }
            touching = now;
        }

        static Collision2D Hit(Collider2D other, Vector2 point) =>
            new Collision2D { gameObject = other.gameObject, collider = other, contacts = new[] { new ContactPoint2D { point = point } } };

        // A body is moved out of a solid collider without one, along the shorter way.
        static void PushOut(Collider2D body, Collider2D wall, float overlapX, float overlapY)
        {
            if (body.GetComponent<Rigidbody2D>() == null || wall.GetComponent<Rigidbody2D>() != null)
            {
                return;
            }
            Vector3 p = body.transform.position, w = wall.transform.position;
            body.transform.position = overlapX < overlapY
                ? new Vector2(p.x + (p.x < w.x ? -overlapX : overlapX), p.y)
                : new Vector2(p.x, p.y + (p.y < w.y ? -overlapY : overlapY));
        }
    }
}
