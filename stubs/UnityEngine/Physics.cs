// Stand-in for Unity's UnityEngine engine API: box colliders and sphere casts against world-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // The world-aligned box: position plus scaled center, half extents from the scaled size.
        internal void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(center, scale);
            Vector3 s = Vector3.Scale(size, scale);
            Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return SphereCast(origin, radius, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        // The nearest hit; colliders the sphere already overlaps at its origin are ignored, as in Unity.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in Cast(origin, radius, direction, maxDistance, layerMask, false))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            return SphereCastAll(origin, radius, direction, maxDistance, DefaultRaycastLayers);
        }

        // Every hit, nearest first; colliders overlapping at the origin come with distance 0 and a zero point.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(origin, radius, direction, maxDistance, layerMask, true);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Sweeps the sphere as a point against each box grown by the radius.
        private static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, bool includeOverlaps)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return hits;
            }
            foreach (Collider collider in Engine.Colliders)
            {
                BoxCollider box = collider as BoxCollider;
                if (box == null || !box.enabled || !box.gameObject.activeInHierarchy || ((1 << box.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                box.GetWorldBox(out Vector3 min, out Vector3 max);
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = Axis(origin, axis);
                    float d = Axis(dir, axis);
                    float lo = Axis(min, axis) - radius;
                    float hi = Axis(max, axis) + radius;
                    if (Math.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d;
                    float t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (miss || enter > exit || exit < 0f)
                {
                    continue;
                }
                RaycastHit hit = new RaycastHit();
                hit.collider = box;
                if (enter < 0f)
                {
                    if (!includeOverlaps)
                    {
                        continue;
                    }
                    hit.distance = 0f;
                    hit.point = Vector3.zero;
                }
                else
                {
                    if (enter > maxDistance)
                    {
                        continue;
                    }
                    Vector3 centre = origin + dir * enter;
                    hit.distance = enter;
                    hit.point = new Vector3(Math.Clamp(centre.x, min.x, max.x), Math.Clamp(centre.y, min.y, max.y), Math.Clamp(centre.z, min.z, max.z));
                }
                hits.Add(hit);
            }
            return hits;
        }

        private static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : (axis == 1 ? v.y : v.z);
        }
    }
}
