/*
 * Turns template meshes into building geometry. Start copies the bounds, vertices, normals,
 * tangents and triangles of each template's MeshFilter mesh into LocalMesh records. Init then
 * picks one template by index, either at random or from m_choosePreset, and takes the color at the
 * same index. MakeBuildingFromMesh centres that mesh, scales it to fit the building's footprint,
 * and appends it as one triangle group. Tangents are written to the Barycentric channel. Copy
 * shares another instance's template lists, size cap and cache setting.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateCloneBuilding : CreateBuilding
{
	public bool m_lit;
	public List<GameObject> m_templates;
	public List<Color> m_colors;
	public float max_size = 64;
	public int m_choosePreset = -1;


	/// <summary>
	/// Holds the arrays read once in Start, so Init can rebuild a building without reading the Mesh
	/// again.
	/// </summary>
	private class LocalMesh 
	{
		public Bounds bounds;
		public Vector3[] verts;
		public Vector3[] norms;
		public Vector4[] tans;
		public int[] triangles;
	}

	private List<LocalMesh> m_meshes = new List<LocalMesh>();
	private Color m_templateColor;

	void Start() 
	{
		m_barycentric = true;
		foreach (var gob in m_templates) 
		{
			Mesh mesh = gob.GetComponent<MeshFilter>().mesh;
			LocalMesh localkMesh = new LocalMesh();
			localkMesh.bounds = mesh.bounds;
			localkMesh.verts = mesh.vertices;
			localkMesh.norms = mesh.normals;
			localkMesh.tans = mesh.tangents;
			localkMesh.triangles = mesh.triangles;
			m_meshes.Add(localkMesh);
		}
	}

	public void Copy(CreateCloneBuilding that) 
	{
		m_templates = that.m_templates;
		m_colors = that.m_colors;
		max_size = that.max_size;
		m_cacheGeo = that.m_cacheGeo;
	}

	public override void Init() 
	{
		if (m_building == null) { return; }
		if (m_meshes.Count > 0) 
		{
			// Rounding can land on Count itself: with three templates, a product of 2.7 rounds to
			// 3, which the next line clamps to 2.
			int choice = (int)(Mathf.Round(m_random.value() * m_templates.Count));
			if (choice >= m_templates.Count) { choice = m_templates.Count-1; }
			// The default of -1, or any index out of range, keeps the random choice.
			if (m_choosePreset >= 0 && m_choosePreset < m_templates.Count) { choice = m_choosePreset; }

			GameObject template = m_templates[choice];
			// m_colors is indexed by the same choice, so it needs at least as many entries as
			// m_templates.
			Color color = m_colors[choice];
			m_templateColor = color;
			MakeBuildingFromMesh(m_meshes[choice]);
		}
	}

	private void MakeBuildingFromMesh(LocalMesh mesh) 
	{
		Vector3 xform = new Vector3(0,0,0);

		Bounds bounds = mesh.bounds;
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;

		Vector3 bottomLeft = new Vector3(-m_building.m_dim.x*0.5f, 0, -m_building.m_dim.z*0.5f);
		Vector3 topRight = new Vector3(m_building.m_dim.x*0.5f, m_building.m_dim.y, m_building.m_dim.z*0.5f);
		bottomLeft *= import_scale;
		topRight *= import_scale;

		// Here dy holds the template's x extent and dx its z extent.
		float dy = max.x - min.x;
		float dx = max.z - min.z;

		float dbuildx = topRight.x-bottomLeft.x;
		float dbuildz = topRight.z-bottomLeft.z;

		float max_size = this.max_size * import_scale;
		if (dbuildx > max_size) { dbuildx = max_size; }
		if (dbuildz > max_size) { dbuildz = max_size; }

		// The smaller of the two ratios fits both axes. A 10 by 20 footprint over extents dy 5 and
		// dx 4 gives ratios 2 and 5, so scale is 2.
		float scale = dbuildx/dy;
		if (dbuildz/dx < scale) { scale = dbuildz/dx; }

		// The returned offset is added to every template triangle index below.
		int offset = this.BeginTriangleGroup();

		// After adding xform, the mesh base sits at y = 0 and x runs from -dy/2 to +dy/2, centred
		// on the origin before scaling.
		xform.y = -min.y;

		xform.x = -dy*0.5f - min.x;
		xform.z = -dx*0.5f - min.z;

		Vector3[] verts = mesh.verts;
		Vector3[] normals = mesh.norms;
		Vector4[] tangents = mesh.tans;
		for (int i=0; i<verts.Length; ++i) 
		{
			Vector3 v = verts[i];
			v += xform;
			v *= scale;
			// Negating x and z turns the mesh 180 degrees about the y axis.
			v.z = -v.z;
			v.x = -v.x;
			v += m_position;
			this.Vertices.Add(v);

			Vector3 n = normals[i];
			n.z = -n.z;
			n.x = -n.x;
			this.Colors.Add(m_templateColor);

			this.Barycentric.Add(tangents[i]);
		}

		int[] tris = mesh.triangles;
		for(int i=0; i<tris.Length; ++i) 
		{
			int t = tris[i];
			// Indices are stored as ushort.
			Triangles.Add((ushort)(t+offset));
		}

		EndTriangleGroup();
	}
}
