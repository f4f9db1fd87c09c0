using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Engine.Utilities.Meshes
{
    /// <summary>
    /// Builds the flat meshes of the map's markings in the XY plane of their object: the tutorial's build place and road
    /// (dashed borders, a rounded road) and the areas of effect of the power plants (a filled rounded rectangle and its border).
    /// Contours are lists of points in order (counter-clockwise); angles are in degrees from the X axis.
    /// </summary>
    public static class MeshUtils
    {
        /// <summary>Vertices, triangles and colors gathered before they become a Mesh (CreateMeshFrom).</summary>
        public class MetaMesh
        {
            public readonly List<Vector3> Vertices = new List<Vector3>();
            public readonly List<int> Triangles = new List<int>();
            public readonly List<Color> Colors = new List<Color>();

            public void AddQuad(Vector3 a, Vector3 b, Vector3 c, Vector3 d, Color color)
            {
                int first = Vertices.Count;
                Vertices.Add(a);
                Vertices.Add(b);
                Vertices.Add(c);
                Vertices.Add(d);
                Colors.Add(color);
                Colors.Add(color);
                Colors.Add(color);
                Colors.Add(color);
                Triangles.Add(first);
                Triangles.Add(first + 1);
                Triangles.Add(first + 2);
                Triangles.Add(first);
                Triangles.Add(first + 2);
                Triangles.Add(first + 3);
            }
        }

        public static float AngleFromAxisX(Vector3 direction)
        {
            return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        }

        /// <summary>numVertices points of the arc around center, from startAngle over arcAngle degrees (both ends included).</summary>
        public static List<Vector3> GenerateArcVertices(float startAngle, float arcAngle, float radius, Vector3 center, int numVertices)
        {
            var points = new List<Vector3>();
            if (numVertices <= 0)
            {
                return points;
            }

            for (int i = 0; i < numVertices; i++)
            {
                float t = numVertices == 1 ? 0f : (float) i / (numVertices - 1);
                float angle = (startAngle + arcAngle * t) * Mathf.Deg2Rad;
                points.Add(center + new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f));
            }

            return points;
        }

        /// <summary>The contour of a rectangle of the given size around center whose corners are arcs of the given radius.</summary>
        public static List<Vector3> GenerateRoundedRectVertices(Vector2 dimensions, Vector3 center, float radius, int numCornerVertices)
        {
            float halfWidth = Mathf.Abs(dimensions.x) / 2f;
            float halfHeight = Mathf.Abs(dimensions.y) / 2f;
            radius = Mathf.Clamp(radius, 0f, Mathf.Min(halfWidth, halfHeight));
            int cornerVertices = Mathf.Max(numCornerVertices, 1);

            var points = new List<Vector3>();
            // corners counter-clockwise from the bottom right one
            Vector3[] cornerCenters =
            {
                center + new Vector3(halfWidth - radius, -halfHeight + radius, 0f),
                center + new Vector3(halfWidth - radius, halfHeight - radius, 0f),
                center + new Vector3(-halfWidth + radius, halfHeight - radius, 0f),
                center + new Vector3(-halfWidth + radius, -halfHeight + radius, 0f),
            };
            for (int corner = 0; corner < cornerCenters.Length; corner++)
            {
                points.AddRange(GenerateArcVertices(-90f + 90f * corner, 90f, radius, cornerCenters[corner], cornerVertices));
            }

            return points;
        }

        /// <summary>A filled area inside a convex contour, as a fan around the contour's center.</summary>
        public static Mesh GenerateAreaMesh(List<Vector3> contour, Color color)
        {
            var metaMesh = new MetaMesh();
            if (contour != null && contour.Count >= 3)
            {
                Vector3 middle = Vector3.zero;
                foreach (Vector3 point in contour)
                {
                    middle += point;
                }
                middle /= contour.Count;

                metaMesh.Vertices.Add(middle);
                metaMesh.Colors.Add(color);
                for (int i = 0; i < contour.Count; i++)
                {
                    metaMesh.Vertices.Add(contour[i]);
                    metaMesh.Colors.Add(color);
                    metaMesh.Triangles.Add(0);
                    metaMesh.Triangles.Add(1 + i);
                    metaMesh.Triangles.Add(1 + (i + 1) % contour.Count);
                }
            }

            return CreateMeshFrom(metaMesh);
        }

        /// <summary>The band between an outer and an inner contour of the same number of points, colored from outer to inner.</summary>
        public static Mesh GenerateBorderMesh(List<Vector3> outerContour, List<Vector3> innerContour, Color outerColor, Color innerColor)
        {
            var metaMesh = new MetaMesh();
            int count = Mathf.Min(outerContour.Count, innerContour.Count);
            for (int i = 0; i < count; i++)
            {
                metaMesh.Vertices.Add(outerContour[i]);
                metaMesh.Colors.Add(outerColor);
                metaMesh.Vertices.Add(innerContour[i]);
                metaMesh.Colors.Add(innerColor);
            }

            for (int i = 0; i < count; i++)
            {
                int outer = i * 2;
                int inner = outer + 1;
                int nextOuter = (i + 1) % count * 2;
                int nextInner = nextOuter + 1;
                metaMesh.Triangles.Add(outer);
                metaMesh.Triangles.Add(nextOuter);
                metaMesh.Triangles.Add(nextInner);
                metaMesh.Triangles.Add(outer);
                metaMesh.Triangles.Add(nextInner);
                metaMesh.Triangles.Add(inner);
            }

            return CreateMeshFrom(metaMesh);
        }

        /// <summary>A dashed border along the rectangle of the given size around center.</summary>
        public static Mesh GenerateDashedRectMesh(Vector3 center, Vector2 dimensions, float thick, float partLength, float partsSpace, Color color, bool centered)
        {
            float halfWidth = dimensions.x / 2f;
            float halfHeight = dimensions.y / 2f;
            var contour = new List<Vector3>
            {
                center + new Vector3(-halfWidth, -halfHeight, 0f),
                center + new Vector3(halfWidth, -halfHeight, 0f),
                center + new Vector3(halfWidth, halfHeight, 0f),
                center + new Vector3(-halfWidth, halfHeight, 0f),
            };
            var metaMesh = new MetaMesh();
            AddDashedContourTo(metaMesh, contour, true, thick, partLength, partsSpace, color, centered);
            return CreateMeshFrom(metaMesh);
        }

        /// <summary>
        /// Adds dashes of partLength with gaps of partsSpace along the contour (closed: back to its first point), each dash a band
        /// of the given thickness: centered on the contour line, or else on its left side (inside of a counter-clockwise contour).
        /// </summary>
        public static void AddDashedContourTo(MetaMesh metaMesh, List<Vector3> contour, bool closed, float thick, float partLength, float partsSpace, Color color, bool centered)
        {
            if (contour == null || contour.Count < 2 || partLength <= 0f)
            {
                return;
            }

            int segmentsCount = closed ? contour.Count : contour.Count - 1;
            float period = partLength + Mathf.Max(partsSpace, 0f);
            float distance = 0f;
            for (int i = 0; i < segmentsCount; i++)
            {
                Vector3 start = contour[i];
                Vector3 end = contour[(i + 1) % contour.Count];
                Vector3 segment = end - start;
                float length = segment.magnitude;
                if (length <= 0f)
                {
                    continue;
                }

                Vector3 along = segment / length;
                Vector3 normal = new Vector3(-along.y, along.x, 0f);
                Vector3 outerOffset = centered ? normal * (-thick / 2f) : Vector3.zero;
                Vector3 innerOffset = centered ? normal * (thick / 2f) : normal * thick;

                // dash k covers [k * period, k * period + partLength] of the contour's length (counted by k: a float step could stall)
                for (int k = (int)(distance / period); k * period < distance + length; k++)
                {
                    float dashStart = Mathf.Max(k * period, distance) - distance;
                    float dashEnd = Mathf.Min(k * period + partLength, distance + length) - distance;
                    if (dashEnd > dashStart)
                    {
                        Vector3 from = start + along * dashStart;
                        Vector3 to = start + along * dashEnd;
                        metaMesh.AddQuad(from + outerOffset, to + outerOffset, to + innerOffset, from + innerOffset, color);
                    }
                }

                distance += length;
            }
        }

        /// <summary>Adds a band of the given thickness from start to end with round ends (half circles of numCornerVertices points).</summary>
        public static void AddRoundedLineTo(MetaMesh metaMesh, Vector3 start, Vector3 end, float thick, Color color, int numCornerVertices)
        {
            Vector3 direction = end - start;
            float halfThick = thick / 2f;
            float angle = direction.sqrMagnitude > 0f ? AngleFromAxisX(direction) : 0f;
            int capVertices = Mathf.Max(numCornerVertices, 2);

            // the contour: the half circle around end from the right side to the left, then the one around start back
            var contour = new List<Vector3>();
            contour.AddRange(GenerateArcVertices(angle - 90f, 180f, halfThick, end, capVertices));
            contour.AddRange(GenerateArcVertices(angle + 90f, 180f, halfThick, start, capVertices));

            Vector3 middle = (start + end) / 2f;
            int first = metaMesh.Vertices.Count;
            metaMesh.Vertices.Add(middle);
            metaMesh.Colors.Add(color);
            foreach (Vector3 point in contour)
            {
                metaMesh.Vertices.Add(point);
                metaMesh.Colors.Add(color);
            }

            for (int i = 0; i < contour.Count; i++)
            {
                metaMesh.Triangles.Add(first);
                metaMesh.Triangles.Add(first + 1 + i);
                metaMesh.Triangles.Add(first + 1 + (i + 1) % contour.Count);
            }
        }

        public static Mesh CreateMeshFrom(MetaMesh metaMesh)
        {
            var mesh = new Mesh();
            mesh.vertices = metaMesh.Vertices.ToArray();
            mesh.colors = metaMesh.Colors.ToArray();
            mesh.triangles = metaMesh.Triangles.ToArray();
            mesh.RecalculateBounds();
            return mesh;
        }
    }
}
