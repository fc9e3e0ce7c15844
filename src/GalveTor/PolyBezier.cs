using UnityEngine;

namespace GalveTor
{
    /// <summary>
    /// A curve through its nodes, in the object's local space: one cubic Bezier segment joins
    /// each two neighbouring nodes, and its handles follow the nodes around them so the curve
    /// passes every node without a kink. Time 0 is the first node and 1 the last; each segment
    /// takes an equal share of the time.
    /// </summary>
    public class PolyBezier : MonoBehaviour
    {
        public Vector3[] nodes = new Vector3[0];

        public Vector3 GetPointAtTime(float t)
        {
            if (nodes.Length == 0)
                return Vector3.zero;
            if (nodes.Length == 1)
                return nodes[0];

            int segment;
            float u;
            Locate(t, out segment, out u);
            Vector3 p0 = nodes[segment];
            Vector3 p3 = nodes[segment + 1];
            Vector3 p1, p2;
            GetHandles(segment, out p1, out p2);

            float v = 1f - u;
            return v * v * v * p0 + 3f * v * v * u * p1 + 3f * v * u * u * p2 + u * u * u * p3;
        }

        /// <summary>
        /// The unit direction of travel at that time; up where the curve has no direction.
        /// </summary>
        public Vector3 GetTangentAtTime(float t)
        {
            if (nodes.Length < 2)
                return Vector3.up;

            int segment;
            float u;
            Locate(t, out segment, out u);
            Vector3 p0 = nodes[segment];
            Vector3 p3 = nodes[segment + 1];
            Vector3 p1, p2;
            GetHandles(segment, out p1, out p2);

            float v = 1f - u;
            Vector3 tangent = 3f * v * v * (p1 - p0) + 6f * v * u * (p2 - p1) + 3f * u * u * (p3 - p2);
            return tangent == Vector3.zero ? Vector3.up : tangent.normalized;
        }

        void Locate(float t, out int segment, out float u)
        {
            int segments = nodes.Length - 1;
            float scaled = Mathf.Clamp01(t) * segments;
            segment = Mathf.Min((int)scaled, segments - 1);
            u = scaled - segment;
        }

        /// <summary>
        /// Each handle lies a sixth of the span between the nodes before and after its node; an
        /// end node stands in for its missing neighbour, so two nodes give a straight line.
        /// </summary>
        void GetHandles(int segment, out Vector3 p1, out Vector3 p2)
        {
            Vector3 before = nodes[Mathf.Max(segment - 1, 0)];
            Vector3 after = nodes[Mathf.Min(segment + 2, nodes.Length - 1)];
            p1 = nodes[segment] + (nodes[segment + 1] - before) / 6f;
            p2 = nodes[segment + 1] - (after - nodes[segment]) / 6f;
        }
    }
}
