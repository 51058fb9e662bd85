/*
 * Builds extruded building meshes, either from a building's own contour or, when it has none, from
 * one of a set of prebuilt unit footprints. The first instance fills the static geoMakers list and
 * turns each footprint into a GeoWad, using its own mesh lists as scratch space and swapping them
 * out afterwards. Init then either copies a chosen wad into the current mesh with index offsets,
 * scaling and a random quarter-turn, or scales the contour and tessellates it directly. Both paths
 * finish by passing the roof-height bounds and the 2D outline to the GeoTopper. The static
 * geoMakers and geoWads lists are shared by every instance and stay index-aligned.
 */
using System;
using System.Collections.Generic;
using SVGImporter;
using SVGImporter.LibTessDotNet;
using UnityEngine;

public class CreateExtrudedBuilding : CreateBuilding
{
    /// <summary>
    /// Makers write their outline into the instance passed in, through that.AddVert.
    /// </summary>
    delegate void GeoFunction(CreateExtrudedBuilding that);
    /// <summary>
    /// Filled only when empty, so by the first constructed instance. Index 0 is always MakeCube,
    /// which Init uses for buildings at or below 64 units tall.
    /// </summary>
    static List<GeoFunction> geoMakers = new List<GeoFunction>();
    /// <summary>
    /// Index-aligned with geoMakers: geoWads[i] is the tessellated result of geoMakers[i].
    /// </summary>
    static List<GeoWad> geoWads = new List<GeoWad>();

    private CreateExtrudedBuilding()
    {
        if (0 == geoMakers.Count)
        {
            if (NmMainFrameWork.LowMemoryDevice)
            {
                // The cube is added twice so that index 1 exists. With Count 2, Init's Round(value
                // * 0) + 1 is always 1, so tall buildings get the second cube.
                geoMakers.Add(MakeCube);
                geoMakers.Add(MakeCube);
            }
            else
            {
                geoMakers.Add(MakeCube);
                geoMakers.Add(MakeRound);
                geoMakers.Add(MakeFancy);
                geoMakers.Add(MakeWelvavel0);
                geoMakers.Add(MakeWelvavel1);
                geoMakers.Add(MakeWelvavel2);
                geoMakers.Add(MakeWelvavel3);
                geoMakers.Add(MakeWelvavel4);
                geoMakers.Add(MakeWelvavel5);
                geoMakers.Add(MakeWelvavel6);
                geoMakers.Add(MakeWelvavel7);
                geoMakers.Add(MakeWelvavel8);
                geoMakers.Add(MakeWelvavel9);
                geoMakers.Add(MakeHex);
            }
            // Each wad is built by this instance, which temporarily uses its own Vertices,
            // Triangles and Barycentric lists to hold the result.
            for (int i = 0; i < geoMakers.Count; ++i)
            {
                geoWads.Add(MakeGeoWad(geoMakers[i]));
            }
        }

        // Each instance gets its own topper, bound to this instance.
        topper = new GeoTopper(this);
    }

    public override CreateBuilding Copy()
    {
        // Only m_color is carried over. Construction does not rebuild the static tables, because
        // geoMakers is already non-empty by then.
        return new CreateExtrudedBuilding() { m_color = m_color };
    }

    /// <summary>
    /// A tessellated unit footprint: 3D vertices with x and z in -1..1 and y in 0..1, triangle
    /// indices starting at 0, barycentric data, and the 2D outline used to build it.
    /// </summary>
    public class GeoWad
    {
        public List<Vector3> Vertices = new List<Vector3>();
        public List<ushort> Triangles = new List<ushort>();
        public List<Vector4> Barycentric = new List<Vector4>();
        public List<Vector2> m_verts = new List<Vector2>();
    }

    private GeoTopper topper;
    /// <summary>
    /// Selects AddBaryQuad2E instead of AddBaryQuad for the side walls. Only MakeRound sets it to
    /// true.
    /// </summary>
    private bool m_softWalls;
    private float window_size = 8f;
    /// <summary>
    /// The 2D footprint outline currently being built or placed, with x mapping to world x and y
    /// mapping to world z.
    /// </summary>
    private List<Vector2> m_verts = new List<Vector2>();

    /// <summary>
    /// Resets the outline, lets the maker fill it, and tessellates it into this instance's lists.
    /// It then swaps those filled lists into a new wad and takes the wad's empty lists back, so
    /// every call starts from empty lists and the stored geometry is never shared with later edits.
    /// </summary>
    GeoWad MakeGeoWad(GeoFunction geoMaker)
    {
        m_softWalls = false;
        m_verts.Clear();
        m_position = Vector3.zero;
        geoMaker.Invoke(this);
        Tesselate(m_verts);
        GeoWad wad = new GeoWad();
        var v = wad.Vertices;
        var t = wad.Triangles;
        var b = wad.Barycentric;
        // Holds the wad's fresh empty outline list, which is handed back to this instance below.
        var _ = wad.m_verts;
        wad.Vertices = Vertices;
        wad.Triangles = Triangles;
        wad.Barycentric = Barycentric;
        wad.m_verts = m_verts;
        Vertices = v;
        Triangles = t;
        // Wads store no colours. TesselateWad adds one colour per vertex when a wad is placed.
        Colors.Clear();
        Barycentric = b;
        m_verts = _;
        return wad;
    }

    // before init comes createGeometry, which has tossed in a list of vertices
    public override void Init()
    {
        // Without a building there are no dimensions to scale by, so nothing is built.
        if (null == m_building)
        {
            return;
        }
        m_softWalls = false;

        Vector3 min = new Vector3();
        Vector3 max = new Vector3();
        // The bounds decide whether a tall footprint is used and give the roof height for the
        // topper.
        GetMinMax(out min, out max);
        m_verts.Clear();
        int vertStart = Triangles.Count; // capture the triangle start as we're about to reassign it
        // Create a default tall building that's shaped like a cube.
        if (null == m_building.m_contour)
        {
            // Example with 14 makers and a value of 0.5: Round(0.5 * 12) + 1 = 7. If value() stays
            // within 0..1, the result lies in 1..13, so the plain cube at index 0 is kept for
            // buildings of 64 units or less.
            int decider = 0;
            if (max.y > 64.0f)
            {
                decider = (int)Mathf.Round(m_random.value() * (geoMakers.Count - 2));
                ++decider;
            }
            // The outline was cleared above, so after this call m_verts holds only this wad's
            // placed outline.
            TesselateWad(geoWads[decider]);
            vertStart = Triangles.Count; // Update because we just changed it.
        }
        else
        {
            BeginTriangleGroup();
            // The contour path builds its outline in a new list instead of the one cleared above.
            m_verts = new List<Vector2>();
            // counteract the horrible stretching that happens in x and z when juggling.
            Vector2 stretch = new Vector2();
            // Maps a contour spanning about ±dim/2 into -1..1. OldAddInitialVerts later multiplies
            // by dim * import_scale * 0.5. Example: dim.x 40 and contour x 20 give 20 * 2/40 = 1,
            // then 1 * 40 * import_scale * 0.5 = 20 * import_scale, so the net effect is contour
            // times import_scale.
            stretch.x = 2.0f / m_building.m_dim.x;
            stretch.y = 2.0f / m_building.m_dim.z;

            foreach (var v in m_building.m_contour)
            {
                Vector2 w = v;
                w.x *= stretch.x;
                w.y *= stretch.y;
                m_verts.Add(w);
            }
            // Scales m_verts in place to world size, so the roof, the walls and the topper below
            // all see the scaled outline.
            OldAddInitialVerts(m_verts);
            AddRoofFaces(m_verts);
            AddSideFaces(m_verts);
            EndTriangleGroup();
        }

        // Make sure heights are correct.
        Vector3 min2 = new Vector3(min.x, max.y, min.z);
        // Both corners use max.y, so the topper's box is flat at roof height.
        Vector3 max2 = new Vector3(max.x, max.y, max.z);
        topper.AddToppers(m_building, min2 * import_scale, max2 * import_scale, m_verts);
    }

    /// <summary>
    /// Appends a stored wad to the current mesh, rebases its indices, scales it from unit size to
    /// the building's size, and applies one of four orientations chosen at random to both the mesh
    /// and the outline.
    /// </summary>
    void TesselateWad(GeoWad wad)
    {
        Vector3 pos = m_position;
        // x and z are halved because unit footprints span -1..1. y stays whole because wad heights
        // run from 0 to 1.
        Vector3 dim = new Vector3(m_building.m_dim.x * 0.5f, m_building.m_dim.y, m_building.m_dim.z * 0.5f);
        dim *= import_scale;
        // Indices are ushort, so the offsets only hold while the mesh stays within 65535 vertices.
        ushort newStart = (ushort)Vertices.Count;
        ushort newTriStart = (ushort)Triangles.Count;
        Vertices.AddRange(wad.Vertices); // Add the new vertices to the list.
        Barycentric.AddRange(wad.Barycentric);
        Triangles.AddRange(wad.Triangles);    // Add the new triangles, then push each one in.
        // The outline loops below run over the whole of m_verts, which Init cleared before this
        // call, so they transform only this wad's outline.
        m_verts.AddRange(wad.m_verts);
        // Rebases the copied indices. Example: with 100 existing vertices, a wad triangle (0,1,2)
        // becomes (100,101,102).
        for (int i = newTriStart; i < Triangles.Count; ++i)
        {
            Triangles[i] += newStart;
        }
        // Rotatey and mirrory it
        int choice = (int)(m_random.value() * 32.0f);
        {
            switch (choice & 3)
            {
                case 0:
                    // identity = do nothing
                    for (int i = newStart; i < Vertices.Count; ++i)
                    {
                        Vector3 v = Vertices[i];
                        v.x *= dim.x;
                        v.y *= dim.y;
                        v.z *= dim.z;
                        v += pos;
                        Vertices[i] = v;
                        // One colour is added per placed vertex, which keeps Colors the same
                        // length as Vertices.
                        Colors.Add(m_color);
                    }
                    // Applies the same transform to the 2D outline (y standing for z), so the
                    // topper lines up with the mesh.
                    for (int i = 0; i < m_verts.Count; ++i)
                    {
                        Vector2 v = m_verts[i];
                        v.x *= dim.x;
                        v.y *= dim.z;
                        m_verts[i] = v;
                    }
                    break;
                // A quarter turn: unit (1,0) with dim.x 10 and dim.z 20 becomes x = -10 * 0 = 0
                // and z = 20 * 1 = 20. The x and z extents follow the building's axes, not the
                // footprint's.
                case 1:
                    // x,z
                    for (int i = newStart; i < Vertices.Count; ++i)
                    {
                        Vector3 v = Vertices[i];
                        float old = v.x;
                        v.x = -dim.x * v.z;
                        v.y *= dim.y;
                        v.z = dim.z * old;
                        v += pos;
                        Vertices[i] = v;
                        Colors.Add(m_color);
                    }
                    for (int i = 0; i < m_verts.Count; ++i)
                    {
                        Vector2 v = m_verts[i];
                        float old = v.x;
                        v.x = -dim.x * v.y;
                        v.y = dim.z * old;
                        m_verts[i] = v;
                    }
                    break;
                // The opposite quarter turn: unit (1,0) becomes (0, -dim.z).
                case 2:
                    // x,-z
                    for (int i = newStart; i < Vertices.Count; ++i)
                    {
                        Vector3 v = Vertices[i];
                        float old = v.x;
                        v.x = dim.x * v.z;
                        v.y *= dim.y;
                        v.z = -dim.z * old;
                        v += pos;
                        Vertices[i] = v;
                        Colors.Add(m_color);
                    }
                    for (int i = 0; i < m_verts.Count; ++i)
                    {
                        Vector2 v = m_verts[i];
                        float old = v.x;
                        v.x = dim.x * v.y;
                        v.y = -dim.z * old;
                        m_verts[i] = v;
                    }
                    break;
                // A half turn. Since it negates both axes it is a rotation, not a mirror, so
                // triangle winding is kept.
                case 3:
                    // -x -z
                    for (int i = newStart; i < Vertices.Count; ++i)
                    {
                        Vector3 v = Vertices[i];
                        v.x *= -dim.x;
                        v.y *= dim.y;
                        v.z *= -dim.z;
                        v += pos;
                        Vertices[i] = v;
                        Colors.Add(m_color);
                    }
                    for (int i = 0; i < m_verts.Count; ++i)
                    {
                        Vector2 v = m_verts[i];
                        v.x *= -dim.x;
                        v.y *= -dim.z;
                        m_verts[i] = v;
                    }
                    break;
            }
        }
    }


    /// <summary>
    /// Reorients the list in place and returns the same list. Case 1 mirrors x and case 2 mirrors
    /// y, and both reverse the order so the outline keeps its winding. Case 3 is a half turn and
    /// needs no reversal. When bit 8 of the choice is also set, a quarter turn (x,y) to (-y,x) is
    /// applied afterwards.
    /// </summary>
    List<Vector2> FlipVerts(List<Vector2> verts)
    {
        int choice = (int)(m_random.value() * 32.0f);
        {
            switch (choice & 3)
            {
                case 0:
                    // identity = do nothing
                    break;
                case 1:
                    // x,z
                    verts.Reverse();
                    for (int i = 0; i < verts.Count; ++i)
                    {
                        Vector2 v = verts[i];
                        v.x *= -1;
                        verts[i] = v;
                    }
                    break;
                case 2:
                    // x,-z
                    verts.Reverse();
                    for (int i = 0; i < verts.Count; ++i)
                    {
                        Vector2 v = verts[i];
                        v.y *= -1;
                        verts[i] = v;
                    }
                    break;
                case 3:
                    // -x -z
                    for (int i = 0; i < verts.Count; ++i)
                    {
                        Vector2 v = verts[i];
                        v *= -1;
                        verts[i] = v;
                    }
                    break;
            }
        }
        if ((choice & 8) == 8)
        {
            for (int i = 0; i < verts.Count; ++i)
            {
                Vector2 v = verts[i];
                float old = v.y;
                v.y = v.x;
                v.x = -old;
                verts[i] = v;
            }
        }
        return verts;
    }

    /// <summary>
    /// Builds a closed prism in one triangle group. The vertex order set by AddInitialVerts is what
    /// the roof and wall index math relies on.
    /// </summary>
    void Tesselate(List<Vector2> verts)
    {
        BeginTriangleGroup();

        AddInitialVerts(verts);
        AddRoofFaces(verts);
        AddSideFaces(verts);

        EndTriangleGroup();
    }
    // Make the initial wide shape that forms the roof, typically square and suitable for a house with a peaked roof
    void AddInitialVerts(List<Vector2> verts)
    {
        // Not gonna use the y-direction on this one.  That will vary contrary to expectations, since it won't pile up.
        // What we gonna do is add verts in pairs, not actually mapping precisely on the LatLon, but that will save us
        // great heaping wads of grief in moot surface validation.  We don't need that for buildings.

        // Initial verts are the vertical corners, but barycentric hi on the ceiling of the building
        //                  we don't need them on the floor.  Only lo.  It's just to check opposing surface assumptions
        float hi = 1.0f;
        float lo = 0.0f;
        // BARYHI UP AT THE TOP CORNERS--SO THEY CAN GET ADJUSTED
        // make all the top parts happen "first" so we can adjust them with fit.
        foreach (var v in verts)
        {
            // The top ring comes first, at indices 0..n-1, and the bottom ring follows at n..2n-1.
            // AddRoofFaces refers to the outline indices, so it lands on the top ring, and
            // AddSideFaces pairs each i with n+i.
            AddBaryVertex(v.x, hi, v.y);
        }
        // now anchor all the bottom parts so they can't be adjusted
        foreach (var v in verts)
        {
            AddBaryVertex(v.x, lo, v.y);
        }

    }
    /// <summary>
    /// Same ring layout as AddInitialVerts, but in world size. It first scales the outline in place
    /// by half the building's x and z extents, then places the top ring at the full scaled height
    /// instead of 1.
    /// </summary>
    void OldAddInitialVerts(List<Vector2> verts)
    {
        // Not gonna use the y-direction on this one.  That will vary contrary to expectations, since it won't pile up.
        // What we gonna do is add verts in pairs, not actually mapping precisely on the LatLon, but that will save us
        // great heaping wads of grief in moot surface validation.  We don't need that for buildings.

        // Initial verts are the vertical corners, but barycentric hi on the ceiling of the building
        //                  we don't need them on the floor.  Only lo.  It's just to check opposing surface assumptions
        float x = m_building.m_dim.x * import_scale * 0.5f;
        // The outline's second axis is world z, so it scales by m_dim.z, while the height comes
        // from m_dim.y.
        float y = m_building.m_dim.z * import_scale * 0.5f;
        float z = m_building.m_dim.y * import_scale;
        float lo = 0.0f;
        for (int i = 0; i < verts.Count; ++i)
        {
            Vector2 v = verts[i];
            v.x *= x;
            v.y *= y;
            verts[i] = v;
        }

        // BARYHI UP HERE AT THE TOP CORNERS--SO THEY CAN GET ADJUSTED
        foreach (var v in verts)
        {
            AddBaryVertex(v.x, z, v.y);
        }
        // now anchor all the bottom parts so they can't be adjusted
        foreach (var v in verts)
        {
            AddBaryVertex(v.x, lo, v.y);
        }

    }

    /// <summary>
    /// Triangulates the outline with LibTess on a Z = 0 plane. Each vertex's Data field carries its
    /// outline index, so the triangles come out as outline indices, which address the top ring. It
    /// throws if LibTess returns no vertices or a different number of them, since any added or
    /// merged vertex would break the index mapping.
    /// </summary>
    void AddRoofFaces(List<Vector2> verts)
    {
        SVGImporter.LibTessDotNet.Tess tess = new SVGImporter.LibTessDotNet.Tess();
        // Describe interior verts to LibTess:
        ContourVertex[] data = new ContourVertex[verts.Count];
        for (int i = 0; i < verts.Count; ++i)
        {
            Vector2 v3 = verts[i];
            data[i].Position = new Vec3 { X = v3.x, Y = v3.y, Z = 0 };
            data[i].Data = i;
        }
        tess.AddContour(data);
        // With ConnectedPolygons and a polygon size of 3, Elements holds six entries per triangle:
        // three vertex indices followed by three neighbour triangle indices, with -1 where an edge
        // has no neighbour.
        tess.Tessellate(WindingRule.Positive, ElementType.ConnectedPolygons, 3);
        if (null == tess.Vertices || tess.Vertices.Length == 0)
        {
            throw new Exception("Failed Tesselation");
        }
        if (tess.Vertices.Length != verts.Count)
        {
            throw new Exception("Non-matching verts");
        }
        // Vertexes are identified by Data, not by index. That makes this much more complicated than it needs to be.
        int nTriPs = tess.ElementCount * 6; // (3 edge indexes + 3 neighbor hint) per element
                                            // Since the vertices are presented in the same order, the ueber-inelegant Data field seems just to track them.
                                            // So we can REALLY use the array indexes as hints to whether edges crossed or not.
        {
            for (int elem = 0; elem < nTriPs; elem += 6)
            {
                // Vertex order is totes wackadoo here.
                int i0 = (int)tess.Vertices[tess.Elements[(elem + 0)]].Data; // i0
                int i1 = (int)tess.Vertices[tess.Elements[(elem + 1)]].Data; // i1
                int i2 = (int)tess.Vertices[tess.Elements[(elem + 2)]].Data; // i2
                int b0 = tess.Elements[(elem + 3)]; // edge i0:i1 
                int b1 = tess.Elements[(elem + 4)]; // edge i1:i2
                int b2 = tess.Elements[(elem + 5)]; // edge i2:i0
                                                    // if negative, the edge is a boundary that must not move. 0 or 1 indicates it can move during surface validation.
                                                    // Jumping over non-valid surfaces is the most common first failure of surface validation.
                b0 = b0 >= 0 ? 1 : 0;
                b1 = b1 >= 0 ? 1 : 0;
                b2 = b2 >= 0 ? 1 : 0;
                // and then we do the triangle winding magic
                AddBaryTriangle(i0, i1, i2, b0, b1, b2);
            }
        }
    }

    /// <summary>
    /// Adds one quad per outline edge between top vertices i and i+1 and their bottom partners n+i
    /// and n+i+1. The modulo closes the loop. Example with n = 4 and i = 3: the soft order is
    /// (3,7,0,4) and the hard order is (0,3,4,7).
    /// </summary>
    void AddSideFaces(List<Vector2> verts)
    {
        int nVs = verts.Count;
        if (m_softWalls)
        {
            for (int i = 0; i < nVs; ++i)
            {
                AddBaryQuad2E(i, nVs + i, (i + 1) % nVs, nVs + ((i + 1) % nVs));
            }
        }
        else
        {
            // Add a quad for each exterior segment
            for (int i = 0; i < nVs; ++i)
            {
                AddBaryQuad((i + 1) % nVs, i, nVs + ((i + 1) % nVs), nVs + i);
            }
        }
    }

    /// <summary>
    /// Appends to this instance's outline. The makers call it through that, which MakeGeoWad sets
    /// to the constructing instance.
    /// </summary>
    void AddVert(float x, float y)
    {
        m_verts.Add(new Vector2(x, y));
    }

    /// <summary>
    /// Footprints are listed in the same rotational sense and span the -1..1 square. Their vertex
    /// count passes straight through to the roof tessellation.
    /// </summary>
    void MakeCube(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, 1);
        that.AddVert(1, 1);
        that.AddVert(1, -1);
    }

    /// <summary>
    /// Same -1..1 convention as the other footprints. The outline must not cross itself, or
    /// AddRoofFaces throws on the changed vertex count.
    /// </summary>
    void MakeL(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, 1);
        that.AddVert(0, 1);
        that.AddVert(0, 0);
        that.AddVert(1, 0);
        that.AddVert(1, -1);
    }
    void MakeE(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, 1);
        that.AddVert(1, 1);
        that.AddVert(1, 0.6f);
        that.AddVert(0, 0.6f);

        that.AddVert(0, 0.2f);
        that.AddVert(1, 0.2f);
        that.AddVert(1, -0.2f);
        that.AddVert(0, -0.2f);

        that.AddVert(0, -0.6f);
        that.AddVert(1, -0.6f);
        that.AddVert(1, -1);
    }
    void MakeI(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, -0.5f);
        that.AddVert(-0.3f, -0.5f);
        that.AddVert(-0.3f, 0.5f);
        that.AddVert(-1, 0.5f);
        that.AddVert(-1, 1);
        that.AddVert(1, 1);
        that.AddVert(1, 0.5f);
        that.AddVert(0.3f, 0.5f);
        that.AddVert(0.3f, -0.5f);
        that.AddVert(1, -0.5f);
        that.AddVert(1, -1);
    }
    void MakeH(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, 1);
        that.AddVert(-0.5f, 1);
        that.AddVert(-0.5f, 0.3f);
        that.AddVert(0.5f, 0.3f);
        that.AddVert(0.5f, 1);
        that.AddVert(1, 1);
        that.AddVert(1, -1);
        that.AddVert(0.5f, -1);
        that.AddVert(0.5f, -0.3f);
        that.AddVert(-0.5f, -0.3f);
        that.AddVert(-0.5f, -1);
    }
    void MakeC(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, 1);
        that.AddVert(1, 1);
        that.AddVert(1, 0.5f);
        that.AddVert(-0.3f, 0.5f);
        that.AddVert(-0.3f, -0.5f);
        that.AddVert(1, -0.5f);
        that.AddVert(1, -1);
    }
    void MakeT(CreateExtrudedBuilding that)
    {
        that.AddVert(-0.5f, -1);
        that.AddVert(-0.5f, 0.5f);
        that.AddVert(-1, 0.5f);
        that.AddVert(-1, 1);
        that.AddVert(1, 1);
        that.AddVert(1, 0.5f);
        that.AddVert(0.5f, 0.5f);
        that.AddVert(0.5f, -1);
    }
    void MakeX(CreateExtrudedBuilding that)
    {
        that.AddVert(-0.6f, -1);
        that.AddVert(-1, -0.6f);
        that.AddVert(-0.4f, 0);
        that.AddVert(-1, 0.6f);
        that.AddVert(-0.6f, 1);
        that.AddVert(0, 0.4f);
        that.AddVert(0.6f, 1);
        that.AddVert(1, 0.6f);
        that.AddVert(0.4f, 0);
        that.AddVert(1, -0.6f);
        that.AddVert(0.6f, -1);
        that.AddVert(0, -0.4f);
    }
    void MakeV(CreateExtrudedBuilding that)
    {
        that.AddVert(-0.4f, -1);
        that.AddVert(-1, 1);
        that.AddVert(-0.5f, 1);
        that.AddVert(0, -0.4f);
        that.AddVert(0.5f, 1);
        that.AddVert(1, 1);
        that.AddVert(0.4f, -1);
    }
    void MakeS(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, -0.6f);
        that.AddVert(0.6f, -0.6f);
        that.AddVert(0.6f, -0.2f);
        that.AddVert(-1, -0.2f);
        that.AddVert(-1, 1);
        that.AddVert(1, 1);
        that.AddVert(1, 0.6f);
        that.AddVert(-0.6f, 0.6f);
        that.AddVert(-0.6f, 0.2f);
        that.AddVert(1, 0.2f);
        that.AddVert(1, -1);
    }
    void MakeTriangle(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-0.5f, 1);
        that.AddVert(1, -0.5f);
    }
    void MakeDiamond(CreateExtrudedBuilding that)
    {
        that.AddVert(0, -1);
        that.AddVert(-1, 0);
        that.AddVert(0, 1);
        that.AddVert(1, 0);
    }
    /// <summary>
    /// A six-sided footprint with points at (0,±1) and flat sides at x = ±1.
    /// </summary>
    void MakeHex(CreateExtrudedBuilding that)
    {
        that.AddVert(0, -1);
        that.AddVert(-1, -0.5f);
        that.AddVert(-1, 0.5f);
        that.AddVert(0, 1);
        that.AddVert(1, 0.5f);
        that.AddVert(1, -0.5f);
    }
    /// <summary>
    /// A square with notched corners, 12 vertices, each corner cut 0.2 inward.
    /// </summary>
    void MakeFancy(CreateExtrudedBuilding that)
    {
        that.AddVert(-0.8f, -1);
        that.AddVert(-0.8f, -0.8f);
        that.AddVert(-1, -0.8f);
        that.AddVert(-1, 0.8f);
        that.AddVert(-0.8f, 0.8f);
        that.AddVert(-0.8f, 1);
        that.AddVert(0.8f, 1);
        that.AddVert(0.8f, 0.8f);
        that.AddVert(1f, 0.8f);
        that.AddVert(1f, -0.8f);
        that.AddVert(0.8f, -0.8f);
        that.AddVert(0.8f, -1);
    }
    /// <summary>
    /// Each of the following footprints is a single closed outline in the -1..1 square, wound like
    /// the cube, with notches and wings cut into its edges.
    /// </summary>
    void MakeWelvavel0(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, 1);
        that.AddVert(1, 1);
        that.AddVert(1, 0.2f);
        that.AddVert(0.8f, 0.2f);
        that.AddVert(0.8f, -0.2f);
        that.AddVert(1, -0.2f);
        that.AddVert(1, -1);
    }
    void MakeWelvavel1(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, 0.6f);
        that.AddVert(-0.85f, 0.6f);
        that.AddVert(-0.85f, 0.9f);

        that.AddVert(-0.5f, 1);
        that.AddVert(-0.2f, 1);
        that.AddVert(-0.2f, 0.9f);
        that.AddVert(-0.11f, 0.9f);
        that.AddVert(-0.11f, 1);
        that.AddVert(0.11f, 1);
        that.AddVert(0.11f, 0.9f);
        that.AddVert(0.2f, 0.9f);
        that.AddVert(0.2f, 1);
        that.AddVert(0.5f, 1);
        that.AddVert(0.5f, 0.9f);

        that.AddVert(0.85f, 0.9f);
        that.AddVert(0.85f, 0.6f);
        that.AddVert(1, 0.6f);
        that.AddVert(1, -1);

        that.AddVert(0.2f, -1);
        that.AddVert(0.2f, -0.8f);
        that.AddVert(-0.2f, -0.8f);
        that.AddVert(-0.2f, -1);
    }
    void MakeWelvavel2(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -0.6f);
        that.AddVert(-1, 0.6f);
        that.AddVert(-0.6f, 0.6f);
        that.AddVert(-0.6f, 0.90f);

        that.AddVert(-0.05f, 0.9f);
        that.AddVert(-0.05f, 0.95f);
        that.AddVert(0.4f, 0.95f);
        that.AddVert(0.4f, 0.9f);
        that.AddVert(0.8f, 0.9f);
        that.AddVert(0.8f, 1f);
        that.AddVert(1f, 1f);
        that.AddVert(1, 0.25f);
        that.AddVert(0.8f, 0.25f);
        that.AddVert(0.8f, 0.35f);
        that.AddVert(0.25f, 0.35f);
        that.AddVert(0.25f, 0.3f);
        that.AddVert(0.1f, 0.3f);
        that.AddVert(0.1f, 0.35f);

        that.AddVert(-0.6f, 0.35f);
        that.AddVert(-0.6f, -0.35f);

        that.AddVert(0.1f, -0.35f);
        that.AddVert(0.1f, -0.3f);
        that.AddVert(0.25f, -0.3f);
        that.AddVert(0.25f, -0.35f);
        that.AddVert(0.8f, -0.35f);
        that.AddVert(0.8f, -0.25f);
        that.AddVert(1, -0.25f);
        that.AddVert(1, -1f);
        that.AddVert(0.8f, -1f);
        that.AddVert(0.8f, -0.9f);
        that.AddVert(0.4f, -0.9f);
        that.AddVert(0.4f, -0.95f);
        that.AddVert(-0.05f, -0.95f);
        that.AddVert(-0.05f, -0.9f);

        that.AddVert(-0.6f, -0.9f);
        that.AddVert(-0.6f, -0.6f);
    }
    void MakeWelvavel3(CreateExtrudedBuilding that)
    {
        that.AddVert(-0.85f, -1);
        that.AddVert(-0.85f, 0.3f);
        that.AddVert(-1, 0.3f);
        that.AddVert(-1, 1);
        that.AddVert(0.55f, 1);
        that.AddVert(0.55f, 0.8f);
        that.AddVert(1, 0.8f);
        that.AddVert(1, 0.5f);
        that.AddVert(0.55f, 0.5f);
        that.AddVert(0.55f, 0.3f);
        that.AddVert(1, 0.3f);
        that.AddVert(1, 0.0f);
        that.AddVert(0.55f, 0.0f);
        that.AddVert(0.55f, -0.2f);
        that.AddVert(1, -0.2f);
        that.AddVert(1, -0.5f);
        that.AddVert(0.55f, -0.5f);
        that.AddVert(0.55f, -0.7f);
        that.AddVert(1, -0.7f);
        that.AddVert(1, -1);
    }
    void MakeWelvavel4(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -0.6f);
        that.AddVert(-1, 0.8f);
        that.AddVert(-0.8f, 0.8f);
        that.AddVert(-0.8f, 1f);
        that.AddVert(0.1f, 1f);
        that.AddVert(0.1f, 0.8f);
        that.AddVert(0.3f, 0.8f);
        that.AddVert(0.3f, -0.4f);
        that.AddVert(1, -0.4f);
        that.AddVert(1, -1f);
        that.AddVert(-0.5f, -1);
    }
    void MakeWelvavel5(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -0.95f);
        that.AddVert(-1, -0.4f);
        that.AddVert(-0.8f, -0.4f);
        that.AddVert(-0.8f, -0.3f);
        that.AddVert(-1, -0.3f);
        that.AddVert(-1, 0.3f);
        that.AddVert(-0.8f, 0.3f);
        that.AddVert(-0.8f, 0.4f);
        that.AddVert(-1, 0.4f);
        that.AddVert(-1, 0.95f);
        that.AddVert(-0.85f, 0.95f);
        that.AddVert(-0.85f, 1);
        that.AddVert(-0.45f, 1);
        that.AddVert(-0.45f, 0.95f);
        that.AddVert(0.45f, 0.95f);
        that.AddVert(0.45f, 1);
        that.AddVert(0.85f, 1);
        that.AddVert(0.85f, 0.95f);
        that.AddVert(1, 0.95f);
        that.AddVert(1, 0.4f);
        that.AddVert(0.85f, 0.4f);
        that.AddVert(0.85f, 0.3f);
        that.AddVert(1, 0.3f);
        that.AddVert(1, -0.3f);
        that.AddVert(0.85f, -0.3f);
        that.AddVert(0.85f, -0.4f);
        that.AddVert(1, -0.4f);
        that.AddVert(1, -0.95f);
        that.AddVert(0.85f, -0.95f);
        that.AddVert(0.85f, -1);
        that.AddVert(0.45f, -1);
        that.AddVert(0.45f, -0.95f);
        that.AddVert(-0.45f, -0.95f);
        that.AddVert(-0.45f, -1);
        that.AddVert(-0.85f, -1);
        that.AddVert(-0.85f, -0.95f);
    }
    void MakeWelvavel6(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, 1);
        that.AddVert(0.9f, 1);
        that.AddVert(0.9f, 0.5f);
        that.AddVert(1, 0.5f);
        that.AddVert(1, -0.2f);
        that.AddVert(0.9f, -0.2f);
        that.AddVert(-0.25f, -0.7f);
        that.AddVert(-0.25f, -1);
    }
    void MakeWelvavel7(CreateExtrudedBuilding that)
    {
        that.AddVert(-0.3f, -1);
        that.AddVert(-1, -1f);
        that.AddVert(-1, 0.7f);
        that.AddVert(-0.8f, 1);
        that.AddVert(0.8f, 1);
        that.AddVert(1, 0.7f);
        that.AddVert(1, -1);
        that.AddVert(0.3f, -1);
        that.AddVert(0.3f, -0.2f);
        that.AddVert(0.4f, -0.2f);
        that.AddVert(0.4f, 0);
        that.AddVert(-0.4f, 0f);
        that.AddVert(-0.4f, -0.2f);
        that.AddVert(-0.3f, -0.2f);
    }
    void MakeWelvavel8(CreateExtrudedBuilding that)
    {
        that.AddVert(-1, -1);
        that.AddVert(-1, 1);
        that.AddVert(0.8f, 1);
        that.AddVert(0.8f, 0.85f);
        that.AddVert(1, 0.85f);
        that.AddVert(1, 0.45f);
        that.AddVert(0.8f, 0.45f);
        that.AddVert(0.8f, 0f);
        that.AddVert(0.5f, 0f);
        that.AddVert(0.5f, -1f);
    }
    void MakeWelvavel9(CreateExtrudedBuilding that)
    {
        that.AddVert(-0.7f, -1);
        that.AddVert(-0.7f, -0.3f);
        that.AddVert(-1, -0.3f);
        that.AddVert(-1, 1);
        that.AddVert(1, 1);
        that.AddVert(1, -0.3f);
        that.AddVert(0.7f, -0.3f);
        that.AddVert(0.7f, -1f);
    }

    /// <summary>
    /// Sets soft walls and lays 20 points on the unit circle at negative angles, which runs in the
    /// same rotational sense as the square. Example: i = 5 gives d = π/2 and the point (0,-1).
    /// </summary>
    void MakeRound(CreateExtrudedBuilding that)
    {
        that.m_softWalls = true;
        int n = 20;
        for (int i = 0; i < n; ++i)
        {
            float d = (2.0f * Mathf.PI * i) / n;
            float x = Mathf.Cos(-d);
            float y = Mathf.Sin(-d);
            that.AddVert(x, y);
        }
    }

    /// <summary>
    /// Plain integer triple with public fields.
    /// </summary>
    class IntVector3
    {
        public int x, y, z;

        public IntVector3(int ix, int iy, int iz)
        {
            x = ix;
            y = iy;
            z = iz;
        }
    }

}
