/*
 * Builds a Unity mesh step by step from parallel lists of positions, ushort triangle indices,
 * colors and four-component barycentric values, which are uploaded as the mesh's vertices,
 * triangles, colors and tangents. Shape methods open a group with BeginTriangleGroup, append
 * vertices, then emit triangles whose local indices are offset by the group start; BaryTri gives
 * each corner the barycentric value it asks for, appending a copy of the vertex when the stored
 * value differs. Lighting methods rewrite colors over vertex ranges and set a dirty flag, and
 * UpdateMesh or UpdateColor must run afterwards to push the lists into the MeshFilter's mesh.
 * Remove cuts one building's vertex and index ranges out and shifts the later indices down.
 */
using System.Collections.Generic;
using UnityEngine;
using SVGImporter.LibTessDotNet;

public class GeoHelper : MonoBehaviour
{
    /// <summary>
    /// When false, UpdateMesh releases the index and barycentric lists after upload, and Remove
    /// reads them back from the mesh before editing.
    /// </summary>
    public bool m_cacheGeo = false;
    /// <summary>
    /// Offset added to every position by the Add*Vertex methods.
    /// </summary>
    public Vector3 m_position = new Vector3(0, 0, 0);
    /// <summary>
    /// Color given to new vertices and restored by ClearLighting; the 0.1 factor scales alpha too,
    /// giving (0.05, 0.05, 0.05, 0.1).
    /// </summary>
    public Color m_color = Color.gray * 0.1f;
    public bool m_barycentric = true;

    /// <summary>
    /// Remove cuts each building out by the vertex and polygon markers it holds.
    /// </summary>
    protected List<TerritoryBuildingObject> m_buildings = new List<TerritoryBuildingObject>();

    /// <summary>
    /// Vertices and Colors grow together on every add; Barycentric grows only through the bary
    /// adders and BaryTri; Triangles holds three indices per triangle into these lists.
    /// </summary>
    protected List<Vector3> Vertices = new List<Vector3>();
    protected List<ushort> Triangles = new List<ushort>();
    protected List<Color> Colors = new List<Color>();
    protected List<Vector4> Barycentric = new List<Vector4>();

    /// <summary>
    /// Vertex index where the current shape begins; each triangle adder adds it to its local
    /// indices, so a group begun at 40 vertices turns local index 2 into 42.
    /// </summary>
    private ushort m_triangle_group_index = 0;
    
    /// <summary>
    /// UpdateMesh rebuilds the whole mesh only while this is set.
    /// </summary>
    protected bool m_geoDirty = true;
    /// <summary>
    /// Set by the lighting methods; UpdateColor uploads colors alone while geometry is clean.
    /// </summary>
    protected bool m_colorDirty = true;

    private static Color BrightenColor = Color.white * 0.15f;


    public void Reset()
    {
        // The lists are replaced rather than cleared, so a BuildingGeo taken earlier from GetGeo
        // keeps its data.
        m_triangle_group_index = 0;

        Vertices = new List<Vector3>();
        Triangles = new List<ushort>();
        Colors = new List<Color>();
        Barycentric = new List<Vector4>();
 
        m_buildings = new List<TerritoryBuildingObject>();

        m_geoDirty = true;
    }

    public BuildingGeo GetGeo()
    {
        // The result holds these same list objects, not copies, so edits made here show through it
        // until Reset or SetGeo swaps in new lists.
        return new BuildingGeo { Vertices = Vertices, Triangles = Triangles, Colors = Colors, Barycentric = Barycentric, m_buildings = m_buildings };
    }

    public void SetGeo(BuildingGeo geo)
    {
        Vertices = geo.Vertices;
        Triangles = geo.Triangles;
        Colors = geo.Colors;
        Barycentric = geo.Barycentric;
        m_buildings = geo.m_buildings;

        // Redirect events to ourself
        List<TerritoryBuildingObject> buildings = m_buildings;
        // The cast through object throws InvalidCastException at runtime unless this instance is a
        // CreateBuilding.
        for (int i = 0; i < buildings.Count; i++)
        {
            buildings[i].m_UnityObject = (CreateBuilding)(object)this;
        }

        m_geoDirty = true;
    }
    
    public void UpdateMesh()
    {
        if (m_geoDirty)
        {
            CompactMemory();

            Mesh mesh = GetComponent<MeshFilter>().mesh;
            mesh.Clear();
            mesh.vertices = Vertices.ToArray();

            // Unity's triangles property takes int, so the ushort indices are widened one by one.
            int[] tris = new int[Triangles.Count];
            for (int i = 0; i < Triangles.Count; i++)
            {
                tris[i] = Triangles[i];
            }
            mesh.triangles = tris;
            mesh.colors = Colors.ToArray();
            // Barycentric values travel in the tangent channel, the only four-component per-vertex
            // channel set here.
            mesh.tangents = Barycentric.ToArray();

            // Without caching only the mesh keeps indices and barycentric data; Vertices and
            // Colors stay for lighting and Remove.
            if (m_cacheGeo == false)
            {
                Triangles = new List<ushort>();
                Barycentric = new List<Vector4>();
            }

            m_geoDirty = false;
            // Colors went up with the geometry, so no separate color upload is pending.
            m_colorDirty = false;
        }
    }

    public void UpdateColor()
    {
        // While geometry is dirty the next UpdateMesh uploads colors anyway, so nothing is done
        // here.
        if (!m_geoDirty && m_colorDirty)
        {
            CompactMemory();
            Mesh mesh = GetComponent<MeshFilter>().mesh;
            // An empty list is not pushed, but the flag is still cleared.
            if (Colors.Count > 0)
            {
                mesh.colors = Colors.ToArray();
            }
            m_colorDirty = false;
        }
    }

    public void Remove(TerritoryBuildingObject building)
    {
        m_buildings.Remove(building);

        // With geometry clean and uncached, UpdateMesh emptied Triangles and Barycentric, so they
        // are read back from the mesh before the ranges are cut.
        if (m_cacheGeo == false && !m_geoDirty)
        {
            Mesh mesh = GetComponent<MeshFilter>().mesh;
            int[] meshTris = mesh.triangles;
            Triangles = new List<ushort>(meshTris.Length);
            for (int i = 0; i < meshTris.Length; i++)
            {
                Triangles.Add((ushort)meshTris[i]);
            }
            Barycentric = new List<Vector4>(mesh.tangents);
        }

        ushort starti = building.m_startVertex;
        // endi holds the number of vertices removed: start 100 and end 160 give 60.
        ushort endi = (ushort)(building.m_endVertex - starti);
        Vertices.RemoveRange(starti, endi);
        Colors.RemoveRange(starti, endi);
        Barycentric.RemoveRange(starti, endi);
        // Polygon markers index into Triangles directly, so they count indices, not triangles.
        int start = building.m_startPolygon;
        int length = building.m_endPolygon - start;
        Triangles.RemoveRange(start, length);
        // Indices after the cut point past the removed vertices and drop by their count: removing
        // 60 vertices at 100 turns 170 into 110. Indices before start are left alone, so they must
        // reference only vertices below starti.
        for (int i = start; i < Triangles.Count; i++)
        {
            Triangles[i] -= endi;
        }

        m_geoDirty = true;
    }

    /// <summary>
    /// Unlike the bary adders, adds no Barycentric entry.
    /// </summary>
    protected void AddVertex(float x, float y, float z)
    {
        Vertices.Add(new Vector3(x + m_position.x, y + m_position.y, z + m_position.z));
        Colors.Add(m_color);
    }

    protected void AddColorVertex(float x, float y, float z, Color color)
    {
        Vertices.Add(new Vector3(x + m_position.x, y + m_position.y, z + m_position.z));
        Colors.Add(color);
    }

    /// <summary>
    /// Stores w = 1, while BaryTri always looks for w = 0, so any BaryTri call on this vertex
    /// appends a copy.
    /// </summary>
    protected void AddBaryVertex(float x, float y, float z, float bX, float bY, float bZ)
    {
        Vertices.Add(new Vector3(x + m_position.x, y + m_position.y, z + m_position.z));
        Barycentric.Add(new Vector4(bX, bY, bZ, 1.0f));
        Colors.Add(m_color);
    }

    /// <summary>
    /// Stores (1,1,1,0), which BaryTri(i,1,1,1) matches, so the adders ending in 0 reuse these
    /// vertices without copies.
    /// </summary>
    protected void AddBaryVertex(float x, float y, float z)
    {
        Vertices.Add(new Vector3(x + m_position.x, y + m_position.y, z + m_position.z));
        Barycentric.Add(new Vector4(1.0f, 1.0f, 1.0f, 0.0f));
        Colors.Add(m_color);
    }

    /// <summary>
    /// Emits triangles (i0,i1,i2) and (i1,i3,i2), sharing edge i1-i2, with no barycentric handling.
    /// </summary>
    protected void AddTriangles(int i0, int i1, int i2, int i3)
    {
        i0 += m_triangle_group_index;
        i1 += m_triangle_group_index;
        i2 += m_triangle_group_index;
        i3 += m_triangle_group_index;

        Triangles.Add((ushort)i0);
        Triangles.Add((ushort)i1);
        Triangles.Add((ushort)i2);

        Triangles.Add((ushort)i1);
        Triangles.Add((ushort)i3);
        Triangles.Add((ushort)i2);
    }

    protected void AddTriangle(int i0, int i1, int i2)
    {
        i0 += m_triangle_group_index;
        i1 += m_triangle_group_index;
        i2 += m_triangle_group_index;

        Triangles.Add((ushort)i0);
        Triangles.Add((ushort)i1);
        Triangles.Add((ushort)i2);
    }

    /// <summary>
    /// Shared corners i1 and i2 ask for different values in the two triangles, so BaryTri gives
    /// each use its own copy.
    /// </summary>
    protected void AddBaryQuad(int i0, int i1, int i2, int i3)
    {
        i0 += m_triangle_group_index;
        i1 += m_triangle_group_index;
        i2 += m_triangle_group_index;
        i3 += m_triangle_group_index;

        Triangles.Add(BaryTri(i0, 1, 0, 0));
        Triangles.Add(BaryTri(i1, 1, 1, 0));
        Triangles.Add(BaryTri(i2, 1, 0, 1));

        Triangles.Add(BaryTri(i3, 1, 0, 0));
        Triangles.Add(BaryTri(i2, 1, 1, 0));
        Triangles.Add(BaryTri(i1, 1, 0, 1));
    }

    /// <summary>
    /// Every corner asks for (1,1,1), matching vertices from the plain AddBaryVertex, so those are
    /// reused as they are.
    /// </summary>
    protected void AddBaryQuad0(ushort i0, ushort i1, ushort i2, ushort i3)
    {
        i0 += m_triangle_group_index;
        i1 += m_triangle_group_index;
        i2 += m_triangle_group_index;
        i3 += m_triangle_group_index;

        Triangles.Add(BaryTri(i0, 1, 1, 1));
        Triangles.Add(BaryTri(i1, 1, 1, 1));
        Triangles.Add(BaryTri(i2, 1, 1, 1));

        Triangles.Add(BaryTri(i3, 1, 1, 1));
        Triangles.Add(BaryTri(i2, 1, 1, 1));
        Triangles.Add(BaryTri(i1, 1, 1, 1));
    }

    protected void AddBaryQuad2E(int i0, int i1, int i2, int i3)
    {
        i0 += m_triangle_group_index;
        i1 += m_triangle_group_index;
        i2 += m_triangle_group_index;
        i3 += m_triangle_group_index;

        Triangles.Add(BaryTri(i0, 1, 0, 1));
        Triangles.Add(BaryTri(i1, 1, 1, 1));
        Triangles.Add(BaryTri(i2, 1, 0, 1));

        Triangles.Add(BaryTri(i3, 1, 0, 1));
        Triangles.Add(BaryTri(i2, 1, 1, 1));
        Triangles.Add(BaryTri(i1, 1, 0, 1));
    }

    /// <summary>
    /// The array order is i1, i0, i2, i3 and (n + rotate) &amp; 3 picks a slot for any rotate;
    /// rotate 0 gives exactly AddBaryQuad2E's sequence, and rotate 1 starts the first triangle with
    /// i2 instead of i0.
    /// </summary>
    protected void AddBaryQuad2R(int rotate, int i0, int i1, int i2, int i3)
    {
        int[] i = new int[4] {
            i1 + m_triangle_group_index,
            i0 + m_triangle_group_index,
            i2 + m_triangle_group_index,
            i3 + m_triangle_group_index };

        Triangles.Add(BaryTri(i[(1 + rotate) & 3], 1, 0, 1));
        Triangles.Add(BaryTri(i[(0 + rotate) & 3], 1, 1, 1));
        Triangles.Add(BaryTri(i[(2 + rotate) & 3], 1, 0, 1));

        Triangles.Add(BaryTri(i[(3 + rotate) & 3], 1, 0, 1));
        Triangles.Add(BaryTri(i[(2 + rotate) & 3], 1, 1, 1));
        Triangles.Add(BaryTri(i[(0 + rotate) & 3], 1, 0, 1));
    }

    protected void AddBaryTri1E(int i0, int i1, int i2)
    {
        i0 += m_triangle_group_index;
        i1 += m_triangle_group_index;
        i2 += m_triangle_group_index;

        Triangles.Add(BaryTri(i0, 1, 1, 1));
        Triangles.Add(BaryTri(i1, 0, 1, 1));
        Triangles.Add(BaryTri(i2, 0, 1, 1));
    }

    protected void AddBaryTriangle(int i0, int i1, int i2)
    {
        i0 += m_triangle_group_index;
        i1 += m_triangle_group_index;
        i2 += m_triangle_group_index;

        Triangles.Add(BaryTri(i0, 1, 0, 0));
        Triangles.Add(BaryTri(i1, 1, 1, 0));
        Triangles.Add(BaryTri(i2, 1, 0, 1));
    }

    protected void AddBaryTriangle3(int i0, int i1, int i2)
    {
        i0 += m_triangle_group_index;
        i1 += m_triangle_group_index;
        i2 += m_triangle_group_index;

        Triangles.Add(BaryTri(i0, 1, 0, 0));
        Triangles.Add(BaryTri(i1, 0, 1, 0));
        Triangles.Add(BaryTri(i2, 0, 0, 1));
    }

    protected void AddBaryTriangle0(int i0, int i1, int i2)
    {
        i0 += m_triangle_group_index;
        i1 += m_triangle_group_index;
        i2 += m_triangle_group_index;

        Triangles.Add(BaryTri(i0, 1, 1, 1));
        Triangles.Add(BaryTri(i1, 1, 1, 1));
        Triangles.Add(BaryTri(i2, 1, 1, 1));
    }

    /// <summary>
    /// Each corner takes 1 in its own slot and the flags elsewhere: b0 = 0, b1 = b2 = 1 give
    /// (1,1,0), (1,1,0) and (1,1,1).
    /// </summary>
    protected void AddBaryTriangle(int i0, int i1, int i2, int b0, int b1, int b2)
    {
        i0 += m_triangle_group_index;
        i1 += m_triangle_group_index;
        i2 += m_triangle_group_index;

        Triangles.Add(BaryTri(i0, 1, b2, b0));
        Triangles.Add(BaryTri(i1, b1, 1, b0));
        Triangles.Add(BaryTri(i2, b1, b2, 1));
    }

    /// <summary>
    /// Searches upward from original_index for a vertex with the same position and barycentric
    /// value (w = 0); copies are always appended after the vertex they copy, so lower indices need
    /// no search. With no match, a copy with m_color is appended and its index returned. Example:
    /// cube corner 1 stored as (1,1,1,0) and asked for (1,0,0) matches none of 1 to 7 and becomes
    /// vertex 8. Barycentric needs an entry for each index searched.
    /// </summary>
    protected ushort BaryTri(int original_index, float bX, float bY, float bZ)
    {
        ushort i = (ushort)original_index;
        Vector3 v = Vertices[original_index];
        Vector4 b = new Vector4(bX, bY, bZ, 0);

        do
        {
            if (v == Vertices[i] && b == Barycentric[i])
                return i;
            ++i;
        } while (i < Vertices.Count);

        Vertices.Add(v);
        Barycentric.Add(b);
        Colors.Add(m_color);
        return i;
    }

    public int GetVertexCount() { return Vertices.Count; }
    protected int GetVertexIndex() { return Vertices.Count; }
    /// <summary>
    /// Call before adding a shape's vertices so its local indices start at 0.
    /// </summary>
    protected int BeginTriangleGroup() { m_triangle_group_index = (ushort)Vertices.Count; return m_triangle_group_index; }
    protected int EndTriangleGroup(){ return Vertices.Count; }

    /// <summary>
    /// Covers startIndex up to endIndex exclusive; startIndex must be valid, and a range of one or
    /// fewer gives that single vertex as both min and max.
    /// </summary>
    public void GetVertexBounds(int startIndex, int endIndex, out Vector3 min, out Vector3 max)
    {
        min = max = Vertices[startIndex];
        for (int i = startIndex+1; i < endIndex; i++)
        {
            max = Vector3.Max(max, Vertices[i]);
            min = Vector3.Min(min, Vertices[i]);
        }
    }

    public void ApplyLighting(Vector3 lightPos, float range, Color color, int startIndex, int endIndex)
    {
        m_colorDirty = true;
        // The light becomes gray at 80% of its luminance; alpha takes the same value, hence the
        // clamp below.
        color = Color.white * (color.grayscale * 0.8f);
        // Compared with squared distance, so no square root is needed.
        float sRange = range * range;

        Vector3 up = Vector3.up;

        for (int i = startIndex; i < endIndex; i++)
        {
            Color oldColor = Colors[i];
            Vector3 pos = Vertices[i];
            Vector3 toLight = lightPos - pos;
            float dist = toLight.sqrMagnitude;
            if (dist > sRange)
                continue;
            
            // Maps the vertical direction toward the light into 0..1: straight above gives 1,
            // level 0.5, straight below 0.
            float f = Vector3.Dot(up, toLight.normalized);
            f += 1.0f;
            f /= 2.0f;
            
            // dist is already squared, so a light 2 units straight above gives att 0.2 and f 1,
            // adding a fifth of the gray.
            float att = 1.0f / (dist + 1.0f);

            Color newColor = color * f;
            newColor *= att;
            newColor += oldColor;
            // Only alpha is clamped; RGB may exceed 1.
            if (newColor.a > 1.0f)
                newColor.a = 1.0f;

            Colors[i] = newColor;
        }
    }

    public void ClearLighting(int startIndex, int endIndex)
    {
        m_colorDirty = true;

        for (int i = startIndex; i < endIndex; i++)
        {
            // Discards all earlier lighting in the range.
            Colors[i] = m_color;
        }
    }

    public void AddLighting(Color color, int startIndex, int endIndex)
    {
        m_colorDirty = true;

        for (int i = startIndex; i < endIndex; i++)
        {
            Colors[i] += color;
        }
    }

    public void MulLighting(Color color, int startIndex, int endIndex)
    {
        m_colorDirty = true;

        for (int i = startIndex; i < endIndex; i++)
        {
            Colors[i] *= color;
        }
    }

    public void MulLighting2(Color color, int startIndex, int endIndex)
    {
        m_colorDirty = true;

        for (int i = startIndex; i < endIndex; i++)
        {
            // A channel of 0.4 becomes (0.5 + 0.15) times the given color.
            Colors[i] = (Colors[i] * 1.25f + BrightenColor) * color;
        }
    }

    public void BlendLighting(Color color, int startIndex, int endIndex)
    {
        m_colorDirty = true;

        for (int i = startIndex; i < endIndex; i++)
        {
            Colors[i] = (color + Colors[i]) * 0.5f;
        }
    }

    public void BrightenVerts(int startIndex, int endIndex, float factor)
    {
        m_colorDirty = true;

        // Every vertex in range takes this fixed color, converted from bytes to 0..1 floats,
        // replacing earlier lighting.
        var brighten = new Color32(179, 244, 255, 255);

        for (int i = startIndex; i < endIndex; i++)
        {
            Colors[i] = brighten;
        }
    }

    public void AddCube(Vector3 pos, Vector3 dim)
    {
        // pos is the centre of the bottom face: x and z are centred, y is the base.
        Vector3 min = new Vector3(pos.x - dim.x / 2, pos.y, pos.z - dim.z / 2);
        Vector3 max = new Vector3(min.x + dim.x, pos.y + dim.y, min.z + dim.z);

        BeginTriangleGroup();
        AddBaryVertex(min.x, max.y, min.z);
        AddBaryVertex(max.x, max.y, min.z);
        AddBaryVertex(max.x, max.y, max.z);
        AddBaryVertex(min.x, max.y, max.z);

        AddBaryVertex(min.x, min.y, min.z);
        AddBaryVertex(max.x, min.y, min.z);
        AddBaryVertex(max.x, min.y, max.z);
        AddBaryVertex(min.x, min.y, max.z);

        // Top face first, then four sides joining the top ring 0-3 to the bottom ring 4-7; no quad
        // uses 4, 5, 6, 7 together, so the bottom stays open.
        AddBaryQuad(1, 0, 2, 3);
        AddBaryQuad(0, 1, 4, 5);
        AddBaryQuad(1, 2, 5, 6);
        AddBaryQuad(2, 3, 6, 7);
        AddBaryQuad(3, 0, 7, 4);
        EndTriangleGroup();
    }

    /// <summary>
    /// Only max.y is read, so this is a horizontal quad at that height spanning min to max in x and
    /// z.
    /// </summary>
    public void AddFace(Vector3 min, Vector3 max)
    {
        BeginTriangleGroup();
        AddBaryVertex(min.x, max.y, min.z);
        AddBaryVertex(max.x, max.y, min.z);
        AddBaryVertex(max.x, max.y, max.z);
        AddBaryVertex(min.x, max.y, max.z);
        AddBaryQuad(1, 0, 2, 3);
        EndTriangleGroup();
    }

    public void AddPolyFace(List<Vector3> verts)
    {
        Tess tess = new Tess();

        ContourVertex[] cVerts = new ContourVertex[verts.Count];
        for (int i = 0; i < verts.Count; i++)
        {
            var p = verts[i];
            // Coordinates are scaled by 100 for tessellation and by 0.01 when read back; Data
            // keeps each input's position in the list.
            cVerts[i].Position = new Vec3 { X = p.x * 100.0f, Y = p.y * 100.0f, Z = p.z * 100.0f };
            cVerts[i].Data = i;
        }
        tess.AddContour(cVerts);
        tess.Tessellate(WindingRule.Positive, ElementType.ConnectedPolygons, 3);
        // Returning before BeginTriangleGroup leaves the group offset and lists untouched for an
        // outline with no output.
        if (tess.Vertices == null || tess.Vertices.Length == 0)
        {
            return;
        }

        BeginTriangleGroup();
        foreach (ContourVertex v in tess.Vertices)
        {
            AddBaryVertex(v.Position.X * 0.01f, v.Position.Y * 0.01f, v.Position.Z * 0.01f);
        }

        // Each element has six ints: three vertex indices, then three entries whose sign becomes a
        // flag, 0 when negative and 1 otherwise.
        var l = tess.ElementCount * 6;
        for (int i = 0; i < l; i += 6)
        {
            int verti = tess.Elements[i+0];
            int vert0 = tess.Elements[i+1];
            int vert1 = tess.Elements[i+2];
            int vert2 = tess.Elements[i+3];
            int vert3 = tess.Elements[i+4];
            int vert4 = tess.Elements[i+5];
 
            vert2 = vert2 < 0 ? 0 : 1;
            vert3 = vert3 < 0 ? 0 : 1;
            vert4 = vert4 < 0 ? 0 : 1;

            AddBaryTriangle((ushort)verti, (ushort)vert0, (ushort)vert1, vert2, vert3, vert4);
        }
        EndTriangleGroup();
    }
    
    public void CompactMemory()
    {
        // Trims spare capacity to the count; later additions have to grow each list again.
        Vertices.Capacity = Vertices.Count;
        Triangles.Capacity = Triangles.Count;
        Colors.Capacity = Colors.Count;
        Barycentric.Capacity = Barycentric.Count;
    }
}
