// Stand-in for LibTessDotNet as bundled in SVG Importer (SVGImporter.LibTessDotNet): polygon triangulation by ear clipping.
using System;
using System.Collections.Generic;

namespace SVGImporter.LibTessDotNet
{
    public struct Vec3
    {
        public float X;
        public float Y;
        public float Z;
    }

    public struct ContourVertex
    {
        public Vec3 Position;
        public object Data;
    }

    public enum WindingRule
    {
        EvenOdd,
        NonZero,
        Positive,
        Negative,
        AbsGeqTwo
    }

    public enum ElementType
    {
        Polygons,
        ConnectedPolygons,
        BoundaryContours
    }

    /// Triangulates each added contour (a simple polygon, either orientation) on its own; holes and
    /// self-intersections are not resolved. Output vertices are the input vertices in input order;
    /// triangles keep the contour's orientation. ConnectedPolygons elements are 3 vertex indices followed
    /// by, for each edge (v0-v1, v1-v2, v2-v0), the index of the neighbouring triangle or -1 on the boundary.
    public class Tess
    {
        public const int Undef = -1;

        private readonly List<ContourVertex[]> m_contours = new List<ContourVertex[]>();

        public ContourVertex[] Vertices { get; private set; }

        public int[] Elements { get; private set; }

        public int ElementCount { get; private set; }

        public void AddContour(ContourVertex[] vertices)
        {
            m_contours.Add((ContourVertex[])vertices.Clone());
        }

        /// <summary>
        /// In this stub windingRule is never read and each contour is triangulated alone, so
        /// overlapping contours give overlapping triangles; LibTessDotNet applies the winding rule
        /// across all contours together to decide which regions are filled.
        /// </summary>
        public void Tessellate(WindingRule windingRule, ElementType elementType, int polySize)
        {
            // LibTessDotNet merges triangles into convex polygons of up to polySize vertices and
            // can output boundary contours; this stub throws for both.
            if (polySize != 3 || elementType == ElementType.BoundaryContours)
            {
                throw new NotSupportedException("Tess stand-in: only triangles (polySize 3) are produced");
            }
            List<ContourVertex> vertices = new List<ContourVertex>();
            List<int[]> triangles = new List<int[]>();
            foreach (ContourVertex[] contour in m_contours)
            {
                int offset = vertices.Count;
                vertices.AddRange(contour);
                foreach (int[] tri in EarClip(contour))
                {
                    triangles.Add(new int[] { tri[0] + offset, tri[1] + offset, tri[2] + offset });
                }
            }
            // LibTessDotNet can add vertices where edges cross, passing them to its combine
            // callback; this stub never adds any.
            Vertices = vertices.ToArray();
            ElementCount = triangles.Count;
            bool connected = elementType == ElementType.ConnectedPolygons;
            int stride = connected ? 6 : 3;
            Elements = new int[triangles.Count * stride];
            for (int t = 0; t < triangles.Count; ++t)
            {
                for (int k = 0; k < 3; ++k)
                {
                    Elements[t * stride + k] = triangles[t][k];
                    if (connected)
                    {
                        Elements[t * stride + 3 + k] = FindNeighbour(triangles, t, triangles[t][k], triangles[t][(k + 1) % 3]);
                    }
                }
            }
        }

        private static int FindNeighbour(List<int[]> triangles, int self, int a, int b)
        {
            for (int t = 0; t < triangles.Count; ++t)
            {
                if (t == self)
                {
                    continue;
                }
                int[] tri = triangles[t];
                for (int k = 0; k < 3; ++k)
                {
                    if (tri[k] == b && tri[(k + 1) % 3] == a)
                    {
                        return t;
                    }
                }
            }
            return Undef;
        }

        private static List<int[]> EarClip(ContourVertex[] contour)
        {
            List<int[]> triangles = new List<int[]>();
            int n = contour.Length;
            if (n < 3)
            {
                return triangles;
            }
            // project onto the plane across the largest component of the Newell normal
            double nx = 0, ny = 0, nz = 0;
            for (int i = 0; i < n; ++i)
            {
                Vec3 p = contour[i].Position;
                Vec3 q = contour[(i + 1) % n].Position;
                nx += (double)(p.Y - q.Y) * (p.Z + q.Z);
                ny += (double)(p.Z - q.Z) * (p.X + q.X);
                nz += (double)(p.X - q.X) * (p.Y + q.Y);
            }
            double[] u = new double[n];
            double[] v = new double[n];
            for (int i = 0; i < n; ++i)
            {
                Vec3 p = contour[i].Position;
                if (Math.Abs(nx) >= Math.Abs(ny) && Math.Abs(nx) >= Math.Abs(nz))
                {
                    u[i] = p.Y; v[i] = p.Z;
                }
                else if (Math.Abs(ny) >= Math.Abs(nz))
                {
                    u[i] = p.Z; v[i] = p.X;
                }
                else
                {
                    u[i] = p.X; v[i] = p.Y;
                }
            }
            double area = 0;
            for (int i = 0; i < n; ++i)
            {
                int j = (i + 1) % n;
                area += u[i] * v[j] - u[j] * v[i];
            }
            double sign = area < 0 ? -1.0 : 1.0;

            List<int> ring = new List<int>();
            for (int i = 0; i < n; ++i)
            {
                ring.Add(i);
            }
            while (ring.Count > 3)
            {
                bool clipped = false;
                for (int r = 0; r < ring.Count; ++r)
                {
                    int a = ring[(r + ring.Count - 1) % ring.Count];
                    int b = ring[r];
                    int c = ring[(r + 1) % ring.Count];
                    double cross = sign * Cross(u, v, a, b, c);
                    if (cross < 0)
                    {
                        continue;
                    }
                    if (cross > 0)
                    {
                        bool inside = false;
                        foreach (int p in ring)
                        {
                            if (p != a && p != b && p != c && InTriangle(u, v, sign, a, b, c, p))
                            {
                                inside = true;
                                break;
                            }
                        }
                        if (inside)
                        {
                            continue;
                        }
                        triangles.Add(new int[] { a, b, c });
                    }
                    // a collinear vertex is dropped without a triangle
                    ring.RemoveAt(r);
                    clipped = true;
                    break;
                }
                if (!clipped)
                {
                    break;
                }
            }
            if (ring.Count == 3 && sign * Cross(u, v, ring[0], ring[1], ring[2]) > 0)
            {
                triangles.Add(new int[] { ring[0], ring[1], ring[2] });
            }
            return triangles;
        }

        private static double Cross(double[] u, double[] v, int a, int b, int c)
        {
            return (u[b] - u[a]) * (v[c] - v[a]) - (v[b] - v[a]) * (u[c] - u[a]);
        }

        private static bool InTriangle(double[] u, double[] v, double sign, int a, int b, int c, int p)
        {
            return sign * Cross(u, v, a, b, p) >= 0 && sign * Cross(u, v, b, c, p) >= 0 && sign * Cross(u, v, c, a, p) >= 0;
        }
    }
}
