// Stand-in for UnityEngine (Unity is not rebuilt): colliders, rigidbodies, Physics raycasts, Ray, RaycastHit, Plane,
// GeometryUtility and LayerMask. There is no physics simulation: a raycast is tested for real against the enabled
// BoxColliders (their oriented box) and MeshColliders (their mesh's triangles) of the active scene objects;
// Plane and frustum tests compute for real.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>World-space axis-aligned bounds.</summary>
        public Bounds bounds
        {
            // Unlike Unity, which gives empty bounds for a disabled collider, these bounds are
            // computed whether or not the collider is enabled. A collider with no local bounds
            // gives a zero-size box at its position.
            get
            {
                var local = LocalBounds();
                return local.HasValue ? Renderer.TransformBounds(transform, local.Value) : new Bounds(transform.position, Vector3.zero);
            }
        }

        internal virtual Bounds? LocalBounds() => null;

        /// <summary>Local-space hit test; t is the distance along the world ray (direction normalized).</summary>
        internal virtual bool LocalRaycast(Vector3 o, Vector3 d, out float t, out Vector3 localNormal)
        {
            t = 0f;
            localNormal = default;
            return false;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled) return false;
            if (!Physics.TestCollider(this, ray, maxDistance, out var hit)) return false;
            hitInfo = hit;
            return true;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            var b = bounds;
            return Vector3.Max(b.min, Vector3.Min(b.max, position));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds? LocalBounds() => new Bounds(center, size);

        internal override bool LocalRaycast(Vector3 o, Vector3 d, out float t, out Vector3 localNormal)
        {
            t = 0f;
            localNormal = default;
            var min = center - size * 0.5f;
            var max = center + size * 0.5f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            // a ray that starts inside the box does not hit it (as in Unity)
            if (axis < 0 || tMin < 0f) return false;
            t = tMin;
            var n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            localNormal = n;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// convex is only stored. The raycast below still tests the mesh's own triangles, whereas
        /// Unity queries a convex mesh collider against its convex hull.
        /// </summary>
        public bool convex { get; set; }

        internal override Bounds? LocalBounds() => sharedMesh != null ? sharedMesh.bounds : (Bounds?)null;

        /// <summary>Möller–Trumbore against every triangle, both faces.</summary>
        internal override bool LocalRaycast(Vector3 o, Vector3 d, out float t, out Vector3 localNormal)
        {
            // Both faces of each triangle can be hit here, while Unity by default
            // (Physics.queriesHitBackfaces off) does not report back faces of a mesh collider.
            t = float.PositiveInfinity;
            localNormal = default;
            if (sharedMesh == null) return false;
            var v = sharedMesh.vertices;
            var tri = sharedMesh.triangles;
            bool found = false;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                var a = v[tri[i]];
                var e1 = v[tri[i + 1]] - a;
                var e2 = v[tri[i + 2]] - a;
                var p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f) continue;
                float inv = 1f / det;
                var s = o - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                var q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) * inv;
                if (w < 0f || u + w > 1f) continue;
                float hit = Vector3.Dot(e2, q) * inv;
                if (hit < 0f || hit >= t) continue;
                t = hit;
                var n = Vector3.Cross(e1, e2);
                localNormal = Vector3.Dot(n, d) > 0f ? -n : n;
                found = true;
            }
            return found;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>
        /// MovePosition and MoveRotation set the transform at once, whereas Unity applies them
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
        /// <summary>
        /// AddForce, Sleep and WakeUp do nothing, and velocity, drag and gravity are never applied,
        /// since no simulation runs.
        /// </summary>
        public void AddForce(Vector3 force) { }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;

        public Vector2 position
        {
            get { var p = transform.position; return new Vector2(p.x, p.y); }
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>
        /// This sets the position at once, unlike Unity's MovePosition, which moves the body in the
        /// next physics step. AddForce below does nothing.
        /// </summary>
        public void MovePosition(Vector2 position) => this.position = position;
        public void AddForce(Vector2 force) { }
    }

    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
        public override string ToString() => $"Origin: {m_Origin}, Dir: {m_Direction}";
    }

    public struct RaycastHit
    {
        private Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        /// <summary>
        /// Only point, normal, distance and collider are ever filled in. triangleIndex stays 0 and
        /// barycentricCoordinate stays zero even for mesh hits, where Unity reports the hit
        /// triangle (or -1 for a hit that is not on a mesh collider).
        /// </summary>
        public int triangleIndex { get; set; }
        public Vector3 barycentricCoordinate { get; set; }
        /// <summary>
        /// This is always zero, whereas Unity gives the UV at the hit point on a mesh collider.
        /// </summary>
        public Vector2 textureCoord => Vector2.zero;
        public Collider collider { get => m_Collider; internal set => m_Collider = value; }
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            var hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction, firstOnly: true);
            if (hits.Count == 0) return false;
            hitInfo = hits[0];
            return true;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray, out _, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>Every hit, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray, maxDistance, layerMask, queryTriggerInteraction, firstOnly: false).ToArray();

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction, firstOnly: false);
            int n = Math.Min(hits.Count, results?.Length ?? 0);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        /// <summary>
        /// Simulate, SyncTransforms and IgnoreCollision do nothing, because there is no simulation
        /// and so no collisions to ignore.
        /// </summary>
        public static void Simulate(float step) { }
        public static void SyncTransforms() { }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }

        private static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q, bool firstOnly)
        {
            var hits = new List<RaycastHit>();
            bool hitTriggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (c.isTrigger && !hitTriggers)) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (TestCollider(c, ray, maxDistance, out var hit)) hits.Add(hit);
            }
            // Hits are sorted nearest first, so RaycastAll and RaycastNonAlloc return them in
            // order, whereas Unity leaves their order undefined. When results is too short,
            // RaycastNonAlloc therefore keeps the nearest hits.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            if (firstOnly && hits.Count > 1) hits.RemoveRange(1, hits.Count - 1);
            return hits;
        }

        internal static bool TestCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            var t = c.transform;
            var dir = ray.direction;
            if (dir == Vector3.zero) return false;
            // into the collider's local space: affine, so the ray parameter stays the world distance
            var lo = t.InverseTransformPoint(ray.origin);
            var ld = t.InverseTransformPoint(ray.origin + dir) - lo;
            if (!c.LocalRaycast(lo, ld, out float dist, out Vector3 ln)) return false;
            if (dist > maxDistance) return false;
            var worldNormal = (t.TransformPoint(lo + ln) - t.TransformPoint(lo)).normalized;
            hit = new RaycastHit
            {
                point = ray.GetPoint(dist),
                normal = worldNormal,
                distance = dist,
                collider = c,
            };
            return true;
        }
    }

    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Plane(Vector3 inNormal, float d)
        {
            m_Normal = inNormal.normalized;
            m_Distance = d;
        }

        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            m_Normal = Vector3.Cross(b - a, c - a).normalized;
            m_Distance = -Vector3.Dot(m_Normal, a);
        }

        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }
        public Plane flipped => new Plane(-m_Normal, -m_Distance);

        public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public void Set3Points(Vector3 a, Vector3 b, Vector3 c) => this = new Plane(a, b, c);

        public void Flip() { m_Normal = -m_Normal; m_Distance = -m_Distance; }

        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(m_Normal, point) + m_Distance;

        public bool GetSide(Vector3 point) => GetDistanceToPoint(point) > 0f;

        public bool SameSide(Vector3 inPt0, Vector3 inPt1)
        {
            float d0 = GetDistanceToPoint(inPt0), d1 = GetDistanceToPoint(inPt1);
            return (d0 > 0f && d1 > 0f) || (d0 <= 0f && d1 <= 0f);
        }

        public Vector3 ClosestPointOnPlane(Vector3 point) => point - m_Normal * GetDistanceToPoint(point);

        /// <summary>True when the ray meets the plane in front of its origin; enter is the distance (negative behind, 0 when parallel).</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal);
            float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }

        public override string ToString() => $"(normal:{m_Normal}, distance:{m_Distance})";
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near, far; normals point into the frustum.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var planes = new Plane[6];
            CalculateFrustumPlanes(camera, planes);
            return planes;
        }

        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            if (camera == null) throw new ArgumentNullException(nameof(camera));
            if (planes == null) throw new ArgumentNullException(nameof(planes));
            if (planes.Length != 6) throw new ArgumentException("Planes array must be of length 6.", nameof(planes));
            float n = camera.nearClipPlane, f = camera.farClipPlane;
            Vector3 nlb = camera.ViewportToWorldPoint(new Vector3(0f, 0f, n)), nlt = camera.ViewportToWorldPoint(new Vector3(0f, 1f, n));
            Vector3 nrb = camera.ViewportToWorldPoint(new Vector3(1f, 0f, n)), nrt = camera.ViewportToWorldPoint(new Vector3(1f, 1f, n));
            Vector3 flb = camera.ViewportToWorldPoint(new Vector3(0f, 0f, f)), flt = camera.ViewportToWorldPoint(new Vector3(0f, 1f, f));
            Vector3 frb = camera.ViewportToWorldPoint(new Vector3(1f, 0f, f)), frt = camera.ViewportToWorldPoint(new Vector3(1f, 1f, f));
            var centre = (nlb + nlt + nrb + nrt + flb + flt + frb + frt) * 0.125f;
            planes[0] = Inward(nlb, nlt, flb, centre);
            planes[1] = Inward(nrb, frb, nrt, centre);
            planes[2] = Inward(nlb, flb, nrb, centre);
            planes[3] = Inward(nlt, nrt, flt, centre);
            planes[4] = Inward(nlb, nrb, nlt, centre);
            planes[5] = Inward(flb, flt, frb, centre);
        }

        private static Plane Inward(Vector3 a, Vector3 b, Vector3 c, Vector3 inside)
        {
            var p = new Plane(a, b, c);
            return p.GetDistanceToPoint(inside) < 0f ? p.flipped : p;
        }

        /// <summary>False only when the box lies wholly outside one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            if (planes == null) throw new ArgumentNullException(nameof(planes));
            var c = bounds.center;
            var e = bounds.extents;
            foreach (var p in planes)
            {
                var nrm = p.normal;
                float r = e.x * Math.Abs(nrm.x) + e.y * Math.Abs(nrm.y) + e.z * Math.Abs(nrm.z);
                if (p.GetDistanceToPoint(c) + r < 0f) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Layer numbers: Unity's built-in layers, then the game's own layers (the project's tag manager is not in
    /// src/: the names the game asks for get the user layers from 8 on, in this fixed order, then any other name
    /// the next free one).
    /// </summary>
    [JsonConverter(typeof(LayerMaskJsonConverter))]
    public struct LayerMask
    {
        private int m_Mask;

        private static readonly string[] s_names = new string[32];

        static LayerMask()
        {
            s_names[0] = "Default";
            s_names[1] = "TransparentFX";
            s_names[2] = "Ignore Raycast";
            s_names[4] = "Water";
            s_names[5] = "UI";
            string[] game = { "Ground", "Buildings", "GroundBlock", "LockedSubSector", "NonPlayableBuild" };
            for (int i = 0; i < game.Length; i++) s_names[8 + i] = game[i];
        }

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_names[layer] ?? string.Empty : string.Empty;

        /// <summary>
        /// Unity returns -1 for a name not defined in the project's layers. Here an unknown name
        /// claims the first free layer from 8 up, so any name asked for reserves a layer. -1 comes
        /// only for a null or empty name, or when every layer from 8 to 31 is taken.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_names)
            {
                for (int i = 0; i < 32; i++) if (s_names[i] == layerName) return i;
                for (int i = 8; i < 32; i++)
                    if (s_names[i] == null) { s_names[i] = layerName; return i; }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        public override string ToString() => m_Mask.ToString();
    }

    /// <summary>Reads a mask as a number or as {"value": n} / Unity's {"m_Bits": n}; writes the number.</summary>
    internal sealed class LayerMaskJsonConverter : JsonConverter<LayerMask>
    {
        public override void WriteJson(JsonWriter writer, LayerMask value, JsonSerializer serializer) => writer.WriteValue(value.value);

        public override LayerMask ReadJson(JsonReader reader, Type objectType, LayerMask existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            switch (token.Type)
            {
                case JTokenType.Integer:
                case JTokenType.Float:
                    return (int)token.Value<long>();
                case JTokenType.Object:
                    var v = token["value"] ?? token["m_Bits"] ?? token["m_Mask"];
                    return v != null ? (int)v.Value<long>() : 0;
                default:
                    return 0;
            }
        }
    }
}
