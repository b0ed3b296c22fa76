// Stand-in for UnityEngine's Physics (engine not available): ray queries against axis-aligned collider boxes,
// rigidbody integration and trigger/collision messages, as plain as the game needs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Whether a query hits trigger colliders.</summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    /// <summary>Global physics settings, ray queries and the fixed-step simulation.</summary>
    public class Physics
    {
        public const int DefaultRaycastLayers = -5;

        private const float ContactSlop = 0.001f;

        private static readonly bool[] s_IgnoredLayers = new bool[32 * 32];
        private static readonly HashSet<long> s_IgnoredPairs = new HashSet<long>();
        private static Dictionary<long, Pair> s_Triggers = new Dictionary<long, Pair>();
        private static Dictionary<long, Pair> s_Contacts = new Dictionary<long, Pair>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = default(RaycastHit);
            if (hits.Count == 0)
            {
                return false;
            }
            hitInfo = hits[0];
            return true;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null)
            {
                return;
            }
            long key = PairKey(collider1, collider2);
            if (ignore)
            {
                s_IgnoredPairs.Add(key);
            }
            else
            {
                s_IgnoredPairs.Remove(key);
            }
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            // Layers are not range-checked here. A layer above 31 can land on another pair's
            // entry, as 0 and 32 do on 1 and 0, or throw, whereas Unity refuses layers outside 0
            // to 31 with an error.
            s_IgnoredLayers[layer1 * 32 + layer2] = ignore;
            s_IgnoredLayers[layer2 * 32 + layer1] = ignore;
        }

        /// <summary>
        /// One physics step, called by the frame loop after FixedUpdate: moves the non-kinematic rigidbodies
        /// (solid boxes stop them), then sends the trigger and collision messages of the overlaps.
        /// </summary>
        internal static void EngineFixedStep()
        {
            try
            {
                Step(Time.fixedDeltaTime);
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }

        private static void Step(float dt)
        {
            List<Shape> shapes = LiveShapes();
            Integrate(shapes, dt);
            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].Refresh();
            }
            Dictionary<long, Pair> triggers = new Dictionary<long, Pair>();
            Dictionary<long, Pair> contacts = new Dictionary<long, Pair>();
            FindPairs(shapes, triggers, contacts);
            Dictionary<long, Pair> oldTriggers = s_Triggers;
            Dictionary<long, Pair> oldContacts = s_Contacts;
            s_Triggers = triggers;
            s_Contacts = contacts;
            SendChanges(oldTriggers, triggers, true);
            SendChanges(oldContacts, contacts, false);
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return hits;
            }
            bool hitTriggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (GameObject go in GameObject.AllLive())
            {
                if (go == null || (layerMask & (1 << (go.layer & 31))) == 0 || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.m_Components)
                {
                    Collider collider = component as Collider;
                    if (collider == null || collider.IsDestroyed || !collider.enabled || (collider.isTrigger && !hitTriggers))
                    {
                        continue;
                    }
                    Vector3 min, max;
                    // Every collider counts as its world axis-aligned box, so a rotated box is hit
                    // on the larger box that encloses it. Unity instead tests the collider's true
                    // oriented shape.
                    collider.GetWorldBox(out min, out max);
                    float distance;
                    Vector3 normal;
                    if (RayBox(origin, dir, min, max, maxDistance, out distance, out normal))
                    {
                        hits.Add(new RaycastHit(collider, origin + dir * distance, normal, distance));
                    }
                }
            }
            // Hits come back nearest first, so Raycast takes the nearest and RaycastAll returns
            // them sorted by distance. Unity gives no set order for RaycastAll's results.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>Slab test; a ray starting inside a box does not hit it.</summary>
        private static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float tMin = 0f;
            float tMax = maxDistance;
            int hitAxis = -1;
            float hitSign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float inv = 1f / dir[i];
                float t1 = (min[i] - origin[i]) * inv;
                float t2 = (max[i] - origin[i]) * inv;
                float sign = -1f;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                    sign = 1f;
                }
                if (t1 >= tMin)
                {
                    tMin = t1;
                    hitAxis = i;
                    hitSign = sign;
                }
                if (t2 < tMax)
                {
                    tMax = t2;
                }
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (hitAxis < 0)
            {
                return false;
            }
            distance = tMin;
            Vector3 n = Vector3.zero;
            n[hitAxis] = hitSign;
            normal = n;
            return true;
        }

        private static List<Shape> LiveShapes()
        {
            List<Shape> shapes = new List<Shape>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (go == null || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.m_Components)
                {
                    Collider collider = component as Collider;
                    if (collider != null && !collider.IsDestroyed && collider.enabled)
                    {
                        shapes.Add(new Shape(collider));
                    }
                }
            }
            return shapes;
        }

        private static void Integrate(List<Shape> shapes, float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            HashSet<Rigidbody> seen = new HashSet<Rigidbody>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (go == null || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.m_Components)
                {
                    Rigidbody body = component as Rigidbody;
                    if (body != null && !body.IsDestroyed && seen.Add(body))
                    {
                        bodies.Add(body);
                    }
                }
            }
            foreach (Rigidbody body in bodies)
            {
                if (body == null)
                {
                    continue;
                }
                if (body.isKinematic)
                {
                    body.ClearPending();
                    continue;
                }
                Vector3 velocity = body.StepVelocity(dt);
                List<Shape> own = new List<Shape>();
                foreach (Shape shape in shapes)
                {
                    if (shape.Body == body)
                    {
                        own.Add(shape);
                    }
                }
                Vector3 moved = Vector3.zero;
                for (int axis = 0; axis < 3; axis++)
                {
                    float delta = velocity[axis] * dt;
                    if (delta == 0f)
                    {
                        continue;
                    }
                    float allowed = body.detectCollisions ? Sweep(own, shapes, axis, delta) : delta;
                    if (allowed != delta)
                    {
                        // A blocked axis simply drops to zero velocity, with no bounce or
                        // friction. Unity's solver uses the colliders' materials, so a bouncy
                        // surface can send the body back.
                        velocity[axis] = 0f;
                    }
                    moved[axis] = allowed;
                    foreach (Shape shape in own)
                    {
                        shape.Shift(axis, allowed);
                    }
                }
                body.velocity = velocity;
                if (moved != Vector3.zero)
                {
                    body.transform.position += moved;
                }
            }
        }

        /// <summary>How far the body's solid boxes can move along an axis before meeting a solid box.</summary>
        private static float Sweep(List<Shape> own, List<Shape> shapes, int axis, float delta)
        {
            float allowed = delta;
            int a1 = (axis + 1) % 3;
            int a2 = (axis + 2) % 3;
            foreach (Shape mine in own)
            {
                if (mine.Collider.isTrigger)
                {
                    continue;
                }
                foreach (Shape other in shapes)
                {
                    if (other.Body == mine.Body || other.Collider.isTrigger || Ignored(mine, other))
                    {
                        continue;
                    }
                    if (!(mine.Min[a1] < other.Max[a1] - ContactSlop && mine.Max[a1] > other.Min[a1] + ContactSlop &&
                          mine.Min[a2] < other.Max[a2] - ContactSlop && mine.Max[a2] > other.Min[a2] + ContactSlop))
                    {
                        continue;
                    }
                    // A box already sunk into a solid one from a side (e.g. moved by its transform) goes no deeper.
                    if (delta > 0f)
                    {
                        float gap = other.Min[axis] - mine.Max[axis];
                        if (gap >= -ContactSlop && gap < allowed)
                        {
                            allowed = Math.Max(gap, 0f);
                        }
                        else if (gap < -ContactSlop && mine.Min[axis] < other.Min[axis])
                        {
                            allowed = 0f;
                        }
                    }
                    else
                    {
                        float gap = other.Max[axis] - mine.Min[axis];
                        if (gap <= ContactSlop && gap > allowed)
                        {
                            allowed = Math.Min(gap, 0f);
                        }
                        else if (gap > ContactSlop && mine.Max[axis] > other.Max[axis])
                        {
                            allowed = 0f;
                        }
                    }
                }
            }
            return allowed;
        }

        private static bool Ignored(Shape a, Shape b)
        {
            return s_IgnoredLayers[a.Layer * 32 + b.Layer] || s_IgnoredPairs.Contains(PairKey(a.Collider, b.Collider));
        }

        private static void FindPairs(List<Shape> shapes, Dictionary<long, Pair> triggers, Dictionary<long, Pair> contacts)
        {
            shapes.Sort((a, b) => a.Min.x.CompareTo(b.Min.x));
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape b = shapes[j];
                    if (b.Min.x > a.Max.x + ContactSlop)
                    {
                        break;
                    }
                    if ((a.Body != null && a.Body == b.Body) || Ignored(a, b))
                    {
                        continue;
                    }
                    if (a.Collider.isTrigger || b.Collider.isTrigger)
                    {
                        if ((a.Body != null || b.Body != null) && Overlap(a, b, 0f))
                        {
                            triggers[PairKey(a.Collider, b.Collider)] = new Pair(a.Collider, b.Collider);
                        }
                    }
                    else if ((Dynamic(a.Body) || Dynamic(b.Body)) && Overlap(a, b, ContactSlop))
                    {
                        contacts[PairKey(a.Collider, b.Collider)] = new Pair(a.Collider, b.Collider);
                    }
                }
            }
        }

        private static bool Dynamic(Rigidbody body)
        {
            return body != null && !body.isKinematic && body.detectCollisions;
        }

        private static bool Overlap(Shape a, Shape b, float slop)
        {
            for (int i = 0; i < 3; i++)
            {
                if (a.Min[i] > b.Max[i] + slop || b.Min[i] > a.Max[i] + slop)
                {
                    return false;
                }
            }
            return true;
        }

        private static void SendChanges(Dictionary<long, Pair> before, Dictionary<long, Pair> now, bool trigger)
        {
            string enter = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
            string stay = trigger ? "OnTriggerStay" : "OnCollisionStay";
            string exit = trigger ? "OnTriggerExit" : "OnCollisionExit";
            foreach (KeyValuePair<long, Pair> entry in before)
            {
                if (!now.ContainsKey(entry.Key) && entry.Value.Live())
                {
                    Notify(entry.Value, exit, trigger);
                }
            }
            foreach (KeyValuePair<long, Pair> entry in now)
            {
                if (entry.Value.Live())
                {
                    Notify(entry.Value, before.ContainsKey(entry.Key) ? stay : enter, trigger);
                }
            }
        }

        private static void Notify(Pair pair, string message, bool trigger)
        {
            if (trigger)
            {
                SendTo(pair.A, message, pair.B);
                if (pair.Live())
                {
                    SendTo(pair.B, message, pair.A);
                }
                return;
            }
            Vector3 minA, maxA, minB, maxB;
            pair.A.GetWorldBox(out minA, out maxA);
            pair.B.GetWorldBox(out minB, out maxB);
            Vector3 lo = Vector3.Max(minA, minB);
            Vector3 hi = Vector3.Min(maxA, maxB);
            Vector3 point = (lo + hi) * 0.5f;
            Vector3 depth = hi - lo;
            int axis = 0;
            for (int i = 1; i < 3; i++)
            {
                if (depth[i] < depth[axis])
                {
                    axis = i;
                }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = (minA[axis] + maxA[axis]) >= (minB[axis] + maxB[axis]) ? 1f : -1f;
            Rigidbody bodyA = pair.A.attachedRigidbody;
            Rigidbody bodyB = pair.B.attachedRigidbody;
            Vector3 velocityA = bodyA != null ? bodyA.velocity : Vector3.zero;
            Vector3 velocityB = bodyB != null ? bodyB.velocity : Vector3.zero;
            // Each side gets a single contact point at the centre of the two boxes' overlap, with
            // its normal along the axis of least overlap. Unity works out contact points from the
            // real shapes and can report several.
            Collision forA = new Collision(pair.B, new[] { new ContactPoint(point, normal, pair.A, pair.B, -depth[axis]) }, velocityA - velocityB);
            Collision forB = new Collision(pair.A, new[] { new ContactPoint(point, -normal, pair.B, pair.A, -depth[axis]) }, velocityB - velocityA);
            SendTo(pair.A, message, forA);
            if (pair.Live())
            {
                SendTo(pair.B, message, forB);
            }
        }

        /// <summary>Sends to the collider's object and, when it differs, to its rigidbody's object.</summary>
        private static void SendTo(Collider collider, string message, object argument)
        {
            if (collider == null)
            {
                return;
            }
            GameObject own = collider.gameObject;
            Rigidbody body = collider.attachedRigidbody;
            GameObject bodyObject = body != null ? body.gameObject : null;
            if (own != null && own.activeInHierarchy)
            {
                own.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
            if (bodyObject != null && bodyObject != own && bodyObject.activeInHierarchy)
            {
                bodyObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static long PairKey(Collider a, Collider b)
        {
            int x = a.GetInstanceID();
            int y = b.GetInstanceID();
            if (x > y)
            {
                int swap = x;
                x = y;
                y = swap;
            }
            return ((long)x << 32) | (uint)y;
        }

        /// <summary>A collider with its world box, layer and rigidbody for one step.</summary>
        private sealed class Shape
        {
            public readonly Collider Collider;
            public readonly Rigidbody Body;
            public readonly int Layer;
            public Vector3 Min;
            public Vector3 Max;

            public Shape(Collider collider)
            {
                Collider = collider;
                Body = collider.attachedRigidbody;
                Layer = collider.gameObject.layer & 31;
                Refresh();
            }

            public void Refresh()
            {
                Collider.GetWorldBox(out Min, out Max);
            }

            public void Shift(int axis, float delta)
            {
                Min[axis] += delta;
                Max[axis] += delta;
            }
        }

        /// <summary>Two colliders in touch.</summary>
        private sealed class Pair
        {
            public readonly Collider A;
            public readonly Collider B;

            public Pair(Collider a, Collider b)
            {
                A = a;
                B = b;
            }

            public bool Live()
            {
                return A != null && B != null && A.enabled && B.enabled && A.gameObject.activeInHierarchy && B.gameObject.activeInHierarchy;
            }
        }
    }
}
