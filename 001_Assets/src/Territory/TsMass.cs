/*
 * Builds a small mesh that follows the ground over part of a Terrain and attaches it as a child
 * named "MassObject". GenerateMassMesh creates a Plane primitive under the terrain's GameObject
 * and swaps its mesh for a new one held in meshMass. It then attaches a TsMassController, calls
 * BindMaterial and DeformMaterialAlpha on it, has MakePower2Decal fill meshMass with a 3×3 vertex
 * grid whose heights come from Terrain.SampleHeight, and sets texMass[0] as _MainTex. MakeDecal
 * instead clips grid triangles against six planes kept in fields through ClipPolygonAtPlane, and
 * the MakeMass methods build a 4×4 grid plus six edge vertices into a mesh passed to them. Awake
 * must run first, because every builder reads originTerrain and originObject, and RemoveAll
 * deletes the generated children by name.
 */
using UnityEngine;
using System;

//	タンジェント空間用のデカールメッシュを生成するスクリプト
[AddComponentMenu("TsTerrain/TsMass Mesh Data")]
[ExecuteInEditMode]
public class TsMass : MonoBehaviour {
	public GUISkin guiSkin;
	/// <summary>
	/// Filled in Awake from the Terrain on this same GameObject; every height sample in the
	/// builders goes through it.
	/// </summary>
	public Terrain originTerrain;
	/// <summary>
	/// The terrain's GameObject. It is the parent of each generated mesh object, and its world
	/// position converts mesh-local x/z into the world x/z used for height sampling.
	/// </summary>
	public GameObject originObject;
	/// <summary>
	/// Holds only the object made by the latest GenerateMassMesh call, because each call overwrites
	/// it; earlier objects stay in the scene as children until RemoveAll destroys them.
	/// </summary>
	public GameObject objMass;
	/// <summary>
	/// Replaced by a new Mesh on each GenerateMassMesh call, and then written by MakePower2Decal or
	/// MakeDecal. The MakeMass methods write to a mesh parameter of the same name, not to this
	/// field.
	/// </summary>
	public Mesh meshMass;		//	生成するメッシュのメッシュデータ
	
	//	生成するデカールメッシュの中心となる位置
	private Vector3 vCenter;
	//	３Ｄベクトル生成用座標
	private Vector3 vNormal;
	/// <summary>
	/// vNormal, vTangent and vBinormal are set only in MakeDecal, to the Y, X and Z axes, and they
	/// serve only to build the six clipping planes below.
	/// </summary>
	private Vector3 vTangent;
	private Vector3 vBinormal;
	//	頂点クリッピング用の平面の式
	private Vector4 vvLeft;
	/// <summary>
	/// Each plane is stored as (normal.x, normal.y, normal.z, w). Vector4Dot returns normal·p + w,
	/// and ClipPolygonAtPlane keeps points where that value is ≥ 0 and drops points where it is
	/// negative.
	/// </summary>
	private Vector4 vvRight;
	private Vector4 vvBottom;
	private Vector4 vvTop;
	private Vector4 vvFront;
	private Vector4 vvBack;
	
	/// <summary>
	/// Snapping step for grid positions: x/z inputs are truncated to multiples of this value, and
	/// the grids are spaced by it.
	/// </summary>
	public float	fCellSize = 1.0f;		//	地形セルの１ブロックのサイズ
	/// <summary>
	/// Divisor for every UV. With the default 2, a span of 2 units from the grid's first line maps
	/// to UV 0..1.
	/// </summary>
	public float	fMassSize = 2.0f;		//	圧縮地形の１ブロックのサイズ
	/// <summary>
	/// Half the footprint used by MakeDecal's clip box and by the MakeMass grids, which reach this
	/// far on each side of the given point.
	/// </summary>
	public float	fHalfMassSize = 1.0f;	//	圧縮地形の半ブロックのサイズ
	
	/// <summary>
	/// Vertical reach of MakeDecal's clip box: points are kept only when their mesh-local y lies
	/// within ±fMassDepth.
	/// </summary>
	public float	fMassDepth = 2.0f;	//	圧縮地形の圧縮体積の奥行きの長さ
	
	/// <summary>
	/// GenerateMassMesh reads only texMass[0], which it assigns as _MainTex.
	/// </summary>
	public Texture2D[] texMass = new Texture2D[4];
	public float	fMassX = 60;
	public float	fMassZ = 60;
	
	private void Start() {
	}
	/// <summary>
	/// Because of ExecuteInEditMode this also runs in the editor. It expects a Terrain on the same
	/// GameObject, because originObject is read from the component it finds.
	/// </summary>
	private void Awake() {
		originTerrain = (Terrain)GetComponent(typeof(Terrain));
		originObject  = originTerrain.gameObject;
	}
	
	void Update() {
	}
	/// <summary>
	/// Repeated subtraction, so 7 with 3 gives 1. A numerator below the denominator, including any
	/// negative numerator, comes back unchanged (-1 stays -1).
	/// </summary>
	private float fmod( float numerator, float denominator ) {//JS -> C#.
		while (numerator>=denominator ) { numerator -=denominator; }
		return numerator;
	}
	/// <summary>
	/// Looks for direct children of the terrain named "MassObject", which is the name
	/// GenerateMassMesh gives each object it creates, and destroys them. It logs an error and does
	/// nothing when originObject is not set.
	/// </summary>
	public void RemoveAll() {
		if(!originObject) {
			Debug.LogError("The Original Terrain is null.");
			return;
		}
		//	生成済みの圧縮地形メッシュの削除
		for ( int i=0; i<originObject.transform.childCount; i++ ) {
			// Destroy takes effect at the end of the frame, so childCount and the child indices
			// stay fixed while this loop runs.
			if ( originObject.transform.GetChild(i).name=="MassObject" ){
				Destroy(originObject.transform.GetChild(i).gameObject);
			}
		}
	}
	/// <summary>
	/// Entry point for the whole pipeline. The steps run in this order: create the object and
	/// attach it under the terrain, give it an empty mesh, set up the controller's material and
	/// alpha animation, fill the mesh with MakePower2Decal, then set the texture. fStartAlpha,
	/// fFinishAlpha, fTime and kAnimProp only pass through to DeformMaterialAlpha.
	/// </summary>
	public void GenerateMassMesh( float fX, float fZ, float fStartAlpha, float fFinishAlpha, float fTime, TsMassController.AnimProp kAnimProp) {
		// Without originObject the object has no parent and the height sampling has no offset, so
		// the method stops before creating anything.
		if(!originObject) {
			Debug.LogError("The Original Terrain is null.");
			return;
		}
		
		//	圧縮地形用ゲームオブジェクトの作成
		objMass = GameObject.CreatePrimitive( PrimitiveType.Plane );
		// RemoveAll finds generated objects by this exact name, so renaming here stops them from
		// being removed.
		objMass.name = "MassObject";
		objMass.isStatic = true;
		//	座標変換
		Vector3	vPos = new Vector3(0.0f, 1.0f, 0.0f);
		vPos = originObject.transform.TransformPoint(vPos);
		vPos.Normalize();
		
		// The object has no parent yet, so this local position is its world position, which puts
		// it on the terrain origin. Assigning transform.parent afterwards keeps that world pose,
		// so the object ends at local zero under the terrain.
		objMass.transform.localPosition = originObject.transform.position;
		objMass.transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
		objMass.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		// From here on localPosition is relative to the terrain. The 0.01 lift that follows
		// therefore moves the object up in terrain space.
		objMass.transform.parent = originObject.transform;
		//	見かけ上の高さを１センチ上げる
		objMass.transform.localPosition += new Vector3(0.0f, 0.01f, 0.0f);
		
		//	圧縮地形用メッシュデータの作成
		meshMass = new Mesh();
		meshMass.name = "massmesh";
		// The Plane primitive comes with a MeshFilter and a MeshCollider. Both now point at the
		// empty meshMass, so the mesh built by MakePower2Decal replaces the plane's own geometry.
		objMass.GetComponent<MeshFilter>().mesh = meshMass;
		objMass.GetComponent<MeshCollider>().sharedMesh =meshMass;

		//	オブジェクトのスクリプトを装着
		objMass.AddComponent<TsMassController>();
		//	オブジェクトのマテリアルをを簡略化
		TsMassController ctlMass = objMass.GetComponent<TsMassController>();
		// BindMaterial and DeformMaterialAlpha run on the new controller before the mesh is
		// filled; the texture is set afterwards through the renderer's sharedMaterial.
		ctlMass.BindMaterial();
		//	圧縮地形のフェクトアニメーションの作成
		ctlMass.DeformMaterialAlpha(fStartAlpha, fFinishAlpha, fTime, kAnimProp);
		
		//	圧縮地形のメッシュのジェネレート
		MakePower2Decal(fX, fZ);
		
		//	マテリアルにテクスチャを割り当てる
		MeshRenderer renderMass = objMass.GetComponent<MeshRenderer>();
		//	テクスチャの割りあて
		renderMass.sharedMaterial.SetTexture("_MainTex",texMass[0]);
	}
	/// <summary>
	/// Evaluates a plane equation at a point: xyz·v + w. Example: plane (1,0,0,-2) at point (5,1,1)
	/// gives 5 − 2 = 3, which is ≥ 0, so the point is kept.
	/// </summary>
	private float Vector4Dot( Vector4 vv, Vector3 v ) {
		return vv.x * v.x + vv.y * v.y + vv.z * v.z + vv.w;
	}
	
	/// <summary>
	/// Fills meshMass with 2×2 cells (9 vertices) placed one cell beyond the snapped point. The
	/// coordinates are mesh-local, which here means relative to the terrain origin, and the heights
	/// are sampled from the terrain.
	/// </summary>
	private void MakePower2Decal(float fX, float fZ) {
		//	　圧縮メッシュのポジションの決定－－－－
		fX=(int)(fX/fCellSize)*fCellSize + fCellSize;
		fZ=(int)(fZ/fCellSize)*fCellSize + fCellSize;
		//	　定数の決定－－－－－－－－－－－－－－
		float[] fStepX = {fX-fCellSize,fX,fX+fCellSize};
		float[] fStepZ = {fZ-fCellSize,fZ,fZ+fCellSize};
		//	　頂点の生成－－－－－－－－－－－－－－
		Vector3[] avVertex = new Vector3[9];
		Vector3[] avNormal = new Vector3[9];
		Vector2[] avUV = new Vector2[9];
		int[] anTriangle = new int[36];
		int i,j,k;
		int m,n;
		for(i=0;i<3;i++) {
			for(j=0;j<3;j++) {
				k = i * 3 + j;
				// Vertex k = i*3 + j, with rows i along z and columns j along x. The sample point
				// is shifted into world x/z by the terrain position, and SampleHeight's result is
				// relative to the terrain, which suits a child placed at the terrain origin.
				float h = originTerrain.SampleHeight(new Vector3(fStepX[j] + originObject.transform.position.x, 0, fStepZ[i] + originObject.transform.position.z));
				avVertex[k] = new Vector3( fStepX[j],h,fStepZ[i]);
			}
		}
		// These upward normals are replaced when RecalculateNormals derives normals from the
		// triangles at the end.
		for(i=0;i<9;i++) {
			avNormal[i] = new Vector3( 0, 1, 0 );
		}
		for(i=0;i<9;i++) {
			// UVs start at the grid's first line. With fCellSize 1 and fMassSize 2, x from 3 to 5
			// maps to u 0, 0.5 and 1.
			avUV[i].x = (avVertex[i].x - fStepX[0])/fMassSize;
			avUV[i].y = (avVertex[i].z - fStepZ[0])/fMassSize;
		}
		
		//	　インデックスの生成－－－－－－－－－－
		for(m=0;m<2;m++) {
			for(n=0;n<2;n++) {
				// Cell (m,n) writes six entries starting at (m*2+n)*6, so the four cells fill
				// entries 0..23. Entries 24..35 keep their default 0, and each triple of them
				// names vertex 0 three times.
				i = (m * 2 + n) * 6;	//	anIndex[i] が i回目
				j = 3 * m + n;			//	頂点配列は 3 ずつズレながら進む
				// The two triangles for the quad with corner j are (j, j+3, j+4) and (j, j+4,
				// j+1). For m=1, n=0, j is 3, giving (3,6,7) and (3,7,4).
				anTriangle[i+0] = j + 0;
				anTriangle[i+1] = j + 3;
				anTriangle[i+2] = j + 3 + 1;
				anTriangle[i+3] = j + 0;
				anTriangle[i+4] = j + 3 + 1;
				anTriangle[i+5] = j + 1;
			}
		}
		
		// The vertices are assigned before the triangles, so that the indices set next refer to
		// existing vertices.
		meshMass.vertices = avVertex;
		meshMass.normals = avNormal;
		meshMass.uv = avUV;
		meshMass.triangles = anTriangle;
		meshMass.RecalculateBounds();
		meshMass.RecalculateNormals();
		
	}
	/// <summary>
	/// Builds the six clip planes, samples a 3×3-cell grid as 18 separate triangles, and clips each
	/// triangle to the box x,z ∈ [0, 2·fHalfMassSize], y ∈ [−fMassDepth, fMassDepth]. The surviving
	/// pieces are triangulated into meshMass without shared vertices; when fewer than three
	/// vertices survive, meshMass is left as it was.
	/// </summary>
	private void MakeDecal(float fX, float fZ) {
		// Centre of the clip box in mesh-local space; its y is 0, so the depth limits are measured
		// from the mesh origin.
		vCenter  = new Vector3(fHalfMassSize, 0, fHalfMassSize);
		vNormal  = new Vector3(0, 1, 0);
		vTangent = new Vector3(1, 0, 0);
		vBinormal= new Vector3(0, 0, 1);
		//	TBN基底の決定－－－－－－－－－－－－－－
		float b;
		b = Vector3.Dot( vCenter, vTangent );
		// With the X tangent and fHalfMassSize 1: Left is (1,0,0,1−1), which keeps x ≥ 0, and
		// Right is (−1,0,0,1+1), which keeps x ≤ 2. Bottom and Top do the same along z.
		vvLeft   = new Vector4(vTangent.x, vTangent.y, vTangent.z, fHalfMassSize-b);
		vvRight  = new Vector4(-vTangent.x, -vTangent.y, -vTangent.z, fHalfMassSize+b);
		b = Vector3.Dot( vCenter, vBinormal );
		vvBottom = new Vector4(vBinormal.x, vBinormal.y, vBinormal.z, fHalfMassSize-b);
		vvTop    = new Vector4(-vBinormal.x, -vBinormal.y, -vBinormal.z, fHalfMassSize+b);
		b = Vector3.Dot( vCenter, vNormal );
		// With the centre's y at 0, Front keeps −y + fMassDepth ≥ 0 (y ≤ fMassDepth) and Back
		// keeps y ≥ −fMassDepth.
		vvFront  = new Vector4(-vNormal.x, -vNormal.y, -vNormal.z, fMassDepth+b);
		vvBack   = new Vector4(vNormal.x, vNormal.y, vNormal.z, fMassDepth-b);
		//	　圧縮メッシュのポジションの決定－－－－
		fX=(int)(fX/fCellSize)*fCellSize;
		fZ=(int)(fZ/fCellSize)*fCellSize;
		//	　定数の決定－－－－－－－－－－－－－－
		float[] fStepX = {fX-fCellSize,fX,fX+fCellSize,fX+fCellSize+fCellSize};
		float[] fStepZ = {fZ-fCellSize,fZ,fZ+fCellSize,fZ+fCellSize+fCellSize};
		//	　圧縮メッシュの頂点データのコピー－－－
		const int N = 3;
		int i, j;
		// Nine cells × 2 triangles × 3 vertices = 54. Each corner is stored and sampled once per
		// triangle that uses it, so shared corners are sampled more than once.
		Vector3[] avVertex = new Vector3[N*N*6];
		for(i=0;i<N;i++) {
			for(j=0;j<N;j++) {
				// Cell (i,j) starts at (i*3+j)*6. Its triangles are (x0,z0)-(x0,z1)-(x1,z1) and
				// (x0,z0)-(x1,z1)-(x1,z0), where x0/x1 are columns j/j+1 and z0/z1 are rows i/i+1.
				int k = (i * N + j) * 6;
				
				float h;
				h = originTerrain.SampleHeight(new Vector3(fStepX[j+0] + originObject.transform.position.x, 0, fStepZ[i+0] + originObject.transform.position.z));
				avVertex[k+0] = new Vector3( fStepX[j+0], h, fStepZ[i+0] );
				h = originTerrain.SampleHeight(new Vector3(fStepX[j+0] + originObject.transform.position.x, 0, fStepZ[i+1] + originObject.transform.position.z));
				avVertex[k+1] = new Vector3( fStepX[j+0], h, fStepZ[i+1] );
				h = originTerrain.SampleHeight(new Vector3(fStepX[j+1] + originObject.transform.position.x, 0, fStepZ[i+1] + originObject.transform.position.z));
				avVertex[k+2] = new Vector3( fStepX[j+1], h, fStepZ[i+1] );
				h = originTerrain.SampleHeight(new Vector3(fStepX[j+0] + originObject.transform.position.x, 0, fStepZ[i+0] + originObject.transform.position.z));
				avVertex[k+3] = new Vector3( fStepX[j+0], h, fStepZ[i+0] );
				h = originTerrain.SampleHeight(new Vector3(fStepX[j+1] + originObject.transform.position.x, 0, fStepZ[i+1] + originObject.transform.position.z));
				avVertex[k+4] = new Vector3( fStepX[j+1], h, fStepZ[i+1] );
				h = originTerrain.SampleHeight(new Vector3(fStepX[j+1] + originObject.transform.position.x, 0, fStepZ[i+0] + originObject.transform.position.z));
				avVertex[k+5] = new Vector3( fStepX[j+1], h, fStepZ[i+0] );
			}
		}
		
		//	　頂点配列の切り出し＆生成－－－－－－－
		int nVertexCount = 0;
		System.Collections.Generic.List<Vector3 > ltPosition = new System.Collections.Generic.List<Vector3>();
		// Each plane can add at most one vertex to a convex polygon, so a triangle clipped by six
		// planes has at most 3 + 6 = 9 vertices, which is the size of both buffers.
		Vector3[] avNewPos = new Vector3[9];
		Vector3[] avWorkPos = new Vector3[9];
		// Takes the 18 triangles as consecutive triples of avVertex, starting at i*3.
		for(i=0;i<N*N*2;i++) {
			int iPol = i*3;
			avNewPos[0] = avVertex[iPol  ];
			avNewPos[1] = avVertex[iPol+1];
			avNewPos[2] = avVertex[iPol+2];
			
			// The two buffers alternate as input and output. Six planes is an even number, so
			// after Back the result is back in avNewPos. When any plane returns 0 the remaining
			// planes are skipped and the count stays 0.
			nVertexCount = ClipPolygonAtPlane( vvLeft,   3, avNewPos, avWorkPos );
			Debug.Log("ClipPolygonAtPlane : "+nVertexCount+" : "+i+"Left");
			if( nVertexCount>0 ) {
				nVertexCount = ClipPolygonAtPlane( vvRight,  nVertexCount, avWorkPos, avNewPos );
				Debug.Log("ClipPolygonAtPlane : "+nVertexCount+" : "+i+"Right");
				if( nVertexCount>0 ) {
					nVertexCount = ClipPolygonAtPlane( vvBottom, nVertexCount, avNewPos, avWorkPos );
					Debug.Log("ClipPolygonAtPlane : "+nVertexCount+" : "+i+"Bottom");
					if( nVertexCount>0 ) {
						nVertexCount = ClipPolygonAtPlane( vvTop,    nVertexCount, avWorkPos, avNewPos );
						Debug.Log("ClipPolygonAtPlane : "+nVertexCount+" : "+i+"Top");
						if( nVertexCount>0 ) {
							nVertexCount = ClipPolygonAtPlane( vvFront,  nVertexCount, avNewPos, avWorkPos );
							Debug.Log("ClipPolygonAtPlane : "+nVertexCount+" : "+i+"Front");
							if( nVertexCount>0 ) {
								nVertexCount = ClipPolygonAtPlane( vvBack,   nVertexCount, avWorkPos, avNewPos );
								Debug.Log("ClipPolygonAtPlane : "+nVertexCount+" : "+i+"Back");
							}
						}
					}
				}
			}
			
			// Fan triangulation from the first vertex: a polygon of n vertices gives n−2 triangles
			// (0, j−1, j). A clipped pentagon, for example, adds 3 triangles, which is 9 list
			// entries.
			if( nVertexCount>0 ) {
				for(j=2;j<nVertexCount;j++) {
					ltPosition.Add(avNewPos[0]);
					ltPosition.Add(avNewPos[j-1]);
					ltPosition.Add(avNewPos[j]);
				}
			}
		}
		// Fewer than three positions means nothing survived the clipping; returning here leaves
		// meshMass unchanged.
		if( ltPosition.Count<3 ) {
			return;
		}
		//	　配列の生成＆メッシュデータの生成－－－
		Vector3[] avPosition = new Vector3[ltPosition.Count];
		Vector2[] avUV = new Vector2[ltPosition.Count ];
		// Every list entry becomes its own vertex with index i, so vertices are not shared between
		// triangles. The UV formula is the same as in MakePower2Decal, measured from the first
		// grid line fStepX[0]/fStepZ[0].
		int[] anIndex = new int[ltPosition.Count];
		i = 0;
		for(i=0;i<ltPosition.Count;i++) {
			avPosition[i] = ltPosition[i];
			avUV[i].x = (avPosition[i].x - fStepX[0])/fMassSize;
			avUV[i].y = (avPosition[i].z - fStepZ[0])/fMassSize;
			anIndex[i] = i;
		}
		
		// Vertices are assigned first, so that the index array set next refers to existing
		// vertices.
		meshMass.vertices = avPosition;
		meshMass.uv = avUV;
		meshMass.triangles = anIndex;
		meshMass.RecalculateBounds();
		meshMass.RecalculateNormals();
	}
	
	//JSto C#
	//###########
	//# クリッピング
	//###########
	private int ClipPolygonAtPlane( Vector4 vvPlane, int nVertexCount, Vector3[] avVertex, Vector3[] avNewVertex ) {
		// Clips a convex polygon against one plane in a single pass. Despite its name,
		// bPointInPlane[i] is true when the vertex is outside, meaning Vector4Dot < 0. Vertices
		// exactly on the plane count as inside. The return value is the new vertex count in
		// avNewVertex, 0 when every vertex is outside, and at most one more than the input count.
		bool[] bPointInPlane = new bool[10];
		int nPointOutPlane = 0;
		int i,j;
		i = 0;
		//	面と点の存在判定
		for(i=0;i<nVertexCount;i++) {
			// Classification: a negative plane value means the vertex is outside and is dropped.
			bool bPointOutPlane = Vector4Dot( vvPlane, avVertex[i] ) < 0 ? true: false;
			bPointInPlane[i] = bPointOutPlane;
			if( bPointOutPlane ) {
				nPointOutPlane ++;
			}
		}
		//	目的の面に３点全部が飛んでるなら
		if( nPointOutPlane==nVertexCount ) {
			//	出る点は無い
			return 0;
		}
		//	新たに繋げるポリゴンを定義する
		int nNewVertexIndex = 0;
		//	クリップされる３点を調べる
		i=0;
		// Walks each edge from the previous vertex j to the current vertex i, with j = last vertex
		// when i = 0. An edge leaving the inside adds only its crossing point, an edge entering
		// adds the crossing point and then i, and an inside-to-inside edge adds only i, which
		// keeps the original winding.
		for(i=0;i<nVertexCount;i++) {
			j = i!=0 ? i-1:nVertexCount-1;
			//	iの出入りを調べる
			if( bPointInPlane[i]==true ) {
				//	ｉが出てる
				//	jが入ってるなら
				if( bPointInPlane[j]!=true ) {
					//	出て入った点を求める
					Vector3 vPosNear = avVertex[j];
					Vector3 vPosFar  = avVertex[i];
					// The near vertex is the inside one, with plane value d ≥ 0, and the far
					// vertex is the outside one, with value < 0. The denominator equals d(near) −
					// d(far), which is therefore > 0, and near + (far−near)·ratio lands on the
					// plane. Example: plane x ≥ 0, near x = 1, far x = −3 gives ratio 1/4, so x =
					// 0.75 − 0.75 = 0.
					float	fRatio   = Vector4Dot( vvPlane, vPosNear )/( vvPlane.x*(vPosNear.x-vPosFar.x) + vvPlane.y*(vPosNear.y-vPosFar.y) + vvPlane.z*(vPosNear.z-vPosFar.z) );
					//	配列に点を登録
					avNewVertex[nNewVertexIndex] = (vPosNear)*(1.0f-fRatio) + (vPosFar)*fRatio;
					nNewVertexIndex++;
				}
			} else {
				//	ｉが入ってる
				//	ｊが出てるなら
				if( bPointInPlane[j]==true ) {
					//	入って出た点を求める
					Vector3 vPosNear = avVertex[i];
					Vector3 vPosFar  = avVertex[j];
					// Same crossing formula for the edge that enters, with i as the inside vertex
					// and j as the outside one.
					float	fRatio = Vector4Dot( vvPlane, vPosNear )/( vvPlane.x*(vPosNear.x-vPosFar.x) + vvPlane.y*(vPosNear.y-vPosFar.y) + vvPlane.z*(vPosNear.z-vPosFar.z) );
					//	配列に点を登録
					avNewVertex[nNewVertexIndex] = (vPosNear)*(1.0f-fRatio) + (vPosFar)*fRatio;
					nNewVertexIndex++;
				}
				//	点を登録
				avNewVertex[nNewVertexIndex] = avVertex[i];
				nNewVertexIndex++;
			}
		}
		//	新しい頂点数を返す
		return nNewVertexIndex;
	}
	
	//###########
	//# デカール作成
	//###########
	private void MakeMass22(Mesh meshMass,  float fX,  float fZ ) {
		//	　圧縮メッシュのポジションの決定－－－－
		float[] fStepX = new float[4];
		float[] fStepZ = new float[4];
		float[] fMiddle = new float[6];
		// Outer bounds come from the half size; inner lines snap to cells. Example: fX 3.3,
		// fHalfMassSize 1, fCellSize 1 gives x = 2.3, 3, 4, 4.3.
		fStepX[0] = fX-fHalfMassSize;
		// Truncating (x0 + cell)/cell gives the next cell line above x0 (for positive values).
		// Both 2.3 and 2.0 give 3.
		fStepX[1] = (int)((fStepX[0]+fCellSize)/fCellSize)*fCellSize;
		fStepX[2] = fStepX[1]+fCellSize;
		fStepX[3] = fX + fHalfMassSize;
		// When the snapped second line would pass the outer bound, it is pulled back onto it.
		// Example: fHalfMassSize 0.5, fX 3.3 gives 2.8, 3 and 4, and 4 > 3.8 becomes 3.8.
		if( fStepX[2]>fStepX[3] ) {
			fStepX[2] = fStepX[3];
		}
		fStepZ[0] = fZ-fHalfMassSize;
		fStepZ[1] = (int)((fStepZ[0]+fCellSize)/fCellSize)*fCellSize;
		fStepZ[2] = fStepZ[1]+fCellSize;
		fStepZ[3] = fZ + fHalfMassSize;
		if( fStepZ[2]>fStepZ[3] ) {
			fStepZ[2] = fStepZ[3];
		}
		//	　中間点の決定－－－－－－－－－－－－－－－－
		bool bx,bz;
		{
			// As written, bx is set when fStepX[1]−fStepZ[1] is nonzero and (fStepZ[1]−fStepZ[0])
			// divided by it is > 1. bz is set when fStepX[3]−fStepZ[2] is nonzero and
			// (fStepZ[3]−fStepZ[2]) divided by it is < 1. The nonzero tests keep both divisions
			// defined.
			bx = false;
			bz = false;
			//	xが高いなら
			if((fStepX[1]-fStepZ[1])!=0 && ((fStepZ[1]-fStepZ[0])/(fStepX[1]-fStepZ[1]))>1 ) { 
				bx = true; }
			//	zが高いなら
			if((fStepX[3]-fStepZ[2])!=0 && ((fStepZ[3]-fStepZ[2])/(fStepX[3]-fStepZ[2]))<1 ) {
				bz = true; }
		}
		//	xが低いなら、zがｚ側の影響
		if( bx ) { fMiddle[0] = fStepZ[1]-(fStepX[1]-fStepX[0]); } 
		else { fMiddle[0] = fStepX[1]-(fStepZ[1]-fStepZ[0]); }
		// These fMiddle values lie on the outer edges. fMiddle[1] is an x on the z0 edge,
		// fMiddle[2] a z on the x0 edge, fMiddle[3] a z on the x3 edge and fMiddle[4] an x on the
		// z3 edge. With x = 2.3, 3, 4, 4.3 and z = 4.6, 5, 6, 6.6 these are 3.6, 5.3, 5.3 and 3.6.
		fMiddle[1] = fCellSize-(fStepZ[1]-fStepZ[0])+fStepX[1];
		fMiddle[2] = fCellSize-(fStepX[1]-fStepX[0])+fStepZ[1];
		fMiddle[3] = fStepX[3]-fStepX[2]+fStepZ[1];
		fMiddle[4] = fStepZ[3]-fStepZ[2]+fStepX[1];
		//	zが低いなら、xがｘ側の影響
		if( bz ) { fMiddle[5] = fStepX[2]+(fStepZ[3]-fStepZ[2]); } 
		else { fMiddle[5] = fStepZ[2]+(fStepX[3]-fStepX[2]); }
		//	　圧縮メッシュの頂点データのコピー－－－
		//	頂点配列の生成
		Vector3[] avVertex = new Vector3[22];
		Vector2[] avUV = new Vector2[22];
		int[] anTriangle = new int[72];
		int i,j;
		for(i=0;i<4;i++) {
			for(j=0;j<4;j++) {
				int k = (i*4)+j;
				float h = originTerrain.SampleHeight(new Vector3(fStepX[j] + originObject.transform.position.x, 0, fStepZ[i] + originObject.transform.position.z));
				avVertex[k] = new Vector3(fStepX[j],h,fStepZ[i]);
			}
		}
		// bx decides which edge of corner cell (0,0) gets vertex 16: the x0 edge at z = fMiddle[0]
		// when set, otherwise the z0 edge at x = fMiddle[0]. bz decides the same for vertex 21 at
		// the far corner.
		if( bx ) {
			float h = originTerrain.SampleHeight(new Vector3(fStepX[0] + originObject.transform.position.x, 0, fMiddle[0] + originObject.transform.position.z));
			avVertex[16] = new Vector3(fStepX[0],h,fMiddle[0]);
		} else {
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[0] + originObject.transform.position.x, 0, fStepZ[0] + originObject.transform.position.z));
			avVertex[16] = new Vector3(fMiddle[0],h,fStepZ[0]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[1] + originObject.transform.position.x, 0, fStepZ[0] + originObject.transform.position.z));
			avVertex[17] = new Vector3(fMiddle[1],h,fStepZ[0]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fStepX[0] + originObject.transform.position.x, 0, fMiddle[2] + originObject.transform.position.z));
			avVertex[18] = new Vector3(fStepX[0],h,fMiddle[2]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fStepX[3] + originObject.transform.position.x, 0, fMiddle[3] + originObject.transform.position.z));
			avVertex[19] = new Vector3(fStepX[3],h,fMiddle[3]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[4] + originObject.transform.position.x, 0, fStepZ[3] + originObject.transform.position.z));
			avVertex[20] = new Vector3(fMiddle[4],h,fStepZ[3]);
		}
		if( bz ) {
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[5] + originObject.transform.position.x, 0, fStepZ[3] + originObject.transform.position.z));
			avVertex[21] = new Vector3(fMiddle[5],h,fStepZ[3]);
		} else {
			float h = originTerrain.SampleHeight(new Vector3(fStepX[3] + originObject.transform.position.x, 0, fMiddle[5] + originObject.transform.position.z));
			avVertex[21] = new Vector3(fStepX[3],h,fMiddle[5]);
		}
		// UVs are measured from the lower-left corner (x0, z0). With the defaults fMassSize 2 and
		// fHalfMassSize 1, the full width x0..x3 maps to 0..1.
		for(i=0;i<22;i++) {
			avUV[i].x = (avVertex[i].x - fStepX[0])/fMassSize;
			avUV[i].y = (avVertex[i].z - fStepZ[0])/fMassSize;
		}
		
		//	頂点インデックスの生成
		for(i=0;i<3;i++) {
			// The base pattern for cell (i,j) starts at entry (i*3+j)*6 with vertex l = i*4+j:
			// triangles (l, l+4, l+5) and (l, l+5, l+1), filling entries 0..53.
			for(j=0;j<3;j++) {
				int k = (i*3+j)*6;//	INDEXNo
				int l = (i*4)+j;//	頂点No
				anTriangle[k+0] = l+0;
				anTriangle[k+1] = l+4;
				anTriangle[k+2] = l+4+1;
				anTriangle[k+3] = l+0;
				anTriangle[k+4] = l+4+1;
				anTriangle[k+5] = l+1;
			}
		}
		// Each patch below swaps one corner of a border cell's triangle for an edge vertex. The
		// matching triangle appended from entry 54 on covers the rest of that cell, so each
		// patched cell becomes three triangles.
		i = 0;
		j = 0;
		int _index = (i*3+j)*6;//	INDEXNo
		if( bx ) {
			anTriangle[_index+1] = 16;
		}
		else {
			anTriangle[_index+5] = 16;
		}
		i = 0;
		j = 1;
		_index = (i*3+j)*6;//	INDEXNo
		// Example for cell (0,1): entries 6..11 are (1,5,6),(1,6,2). Entry 11 becomes 17, giving
		// (1,6,17), and entries 57..59 add (17,6,2), so vertex 17 splits the edge from 1 to 2.
		anTriangle[_index+5] = 17;
		i = 1;
		j = 0;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+1] = 18;
		i = 1;
		j = 2;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+5] = 19;
		i = 2;
		j = 1;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+2] = 20;
		i = 2;
		j = 2;
		_index = (i*3+j)*6;//	INDEXNo
		if( bz ) {
			anTriangle[_index+1] = 21;
		}
		else {
			anTriangle[_index+5] = 21;
		}
		// For cell (0,0) with bx set, the first triangle becomes (0,16,5) and the extra one is
		// (16,4,5). Without bx the second becomes (0,5,16) and the extra one is (16,5,1).
		i = 0;
		j = 0;
		int _vertex = (i*4)+j;//	頂点No
		if( bx ) {
			anTriangle[54] = 16;
			anTriangle[55] = _vertex+4;
			anTriangle[56] = _vertex+4+1;
		}
		else {
			anTriangle[54]   = 16;
			anTriangle[55]   = _vertex+4+1;
			anTriangle[56]   = _vertex+1;
		}
		i = 0;
		j = 1;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[57]   = 17;
		anTriangle[58]   = _vertex+4+1;
		anTriangle[59]   = _vertex+1;
		i = 1;
		j = 0;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[60]   = 18;
		anTriangle[61]   = _vertex+4;
		anTriangle[62]   = _vertex+4+1;
		i = 1;
		j = 2;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[63]   = _vertex+0;
		anTriangle[64]   = 19;
		anTriangle[65]   = _vertex+1;
		i = 2;
		j = 1;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[66]   = _vertex+0;
		anTriangle[67]   = 20;
		anTriangle[68]   = _vertex+4+1;
		i = 2;
		j = 2;
		_vertex = (i*4)+j;//	頂点No
		// Cell (2,2) starts at vertex 10. With bz: (10,21,15) plus (10,14,21). Without bz:
		// (10,15,21) plus (10,21,11).
		if( bz ) {
			anTriangle[69]   = _vertex+0;
			anTriangle[70]   = _vertex+4;
			anTriangle[71]   = 21;
		}
		else {
			anTriangle[69]   = _vertex+0;
			anTriangle[70]   = 21;
			anTriangle[71]   = _vertex+1;
		}
		
		// Writes into the parameter mesh, vertices before triangles so that the indices refer to
		// existing vertices.
		meshMass.vertices = avVertex;
		meshMass.uv = avUV;
		meshMass.triangles = anTriangle;
		meshMass.RecalculateBounds();
		meshMass.RecalculateNormals();
	}
	//###########
	//# デカール作成
	//###########
	private void MakeMass23(Mesh meshMass,  float fX,  float fZ ) {
		//	　圧縮メッシュのポジションの決定－－－－
		float[] fStepX = new float[4];
		float[] fStepZ = new float[4];
		float[] fMiddle = new float[6];
		fStepX[0] = fX-fHalfMassSize;
		// The next cell line above x0: (int)((x0 + cell)/cell)*cell, so x0 2.3 with cell 1 gives
		// 3.
		fStepX[1] = (int)((fStepX[0]+fCellSize)/fCellSize)*fCellSize;
		fStepX[2] = fStepX[1]+fCellSize;
		fStepX[3] = fX + fHalfMassSize;
		if( fStepX[2]>fStepX[3] ) {
			fStepX[2] = fStepX[3];
		}
		fStepZ[0] = fZ-fHalfMassSize;
		fStepZ[1] = (int)((fStepZ[0]+fCellSize)/fCellSize)*fCellSize;
		fStepZ[2] = fStepZ[1]+fCellSize;
		fStepZ[3] = fZ + fHalfMassSize;
		if( fStepZ[2]>fStepZ[3] ) {
			fStepZ[2] = fStepZ[3];
		}
		//	　中間点の決定－－－－－－－－－－－－－－－－
		bool bx,bz;
		{
			// Both flags use the same tests as in MakeMass22, including the guards against a zero
			// divisor.
			bx = false;
			bz = false;
			//	xが高いなら
			if((fStepX[1]-fStepZ[1])!=0 && ((fStepZ[1]-fStepZ[0])/(fStepX[1]-fStepZ[1]))>1 ) { 
				bx = true; }
			//	zが高いなら
			if((fStepX[3]-fStepZ[2])!=0 && ((fStepZ[3]-fStepZ[2])/(fStepX[3]-fStepZ[2]))<1 ) {
				bz = true; }
		}
		//	xが低いなら、zがｚ側の影響
		if( bx ) { fMiddle[0] = fStepZ[1]-(fStepX[1]-fStepX[0]); } 
		else { fMiddle[0] = fStepX[1]-(fStepZ[1]-fStepZ[0]); }
		fMiddle[1] = fCellSize-(fStepZ[1]-fStepZ[0])+fStepX[1];
		fMiddle[2] = fCellSize-(fStepX[1]-fStepX[0])+fStepZ[1];
		fMiddle[3] = fStepX[3]-fStepX[2]+fStepZ[1];
		fMiddle[4] = fStepZ[3]-fStepZ[2]+fStepX[1];
		//	zが低いなら、xがｘ側の影響
		if( bz ) { fMiddle[5] = fStepX[2]+(fStepZ[3]-fStepZ[2]); } 
		else { fMiddle[5] = fStepZ[2]+(fStepX[3]-fStepX[2]); }
		//	　圧縮メッシュの頂点データのコピー－－－
		//	頂点配列の生成
		Vector3[] avVertex = new Vector3[22];
		Vector2[] avUV = new Vector2[22];
		int[] anTriangle = new int[72];
		int i,j;
		for(i=0;i<4;i++) {
			for(j=0;j<4;j++) {
				int k = (i*4)+j;
				float h = originTerrain.SampleHeight(new Vector3(fStepX[j] + originObject.transform.position.x, 0, fStepZ[i] + originObject.transform.position.z));
				avVertex[k] = new Vector3(fStepX[j],h,fStepZ[i]);
			}
		}
		// Vertex 16 goes on the x0 edge when bx is set, and on the z0 edge otherwise.
		if( bx ) {
			float h = originTerrain.SampleHeight(new Vector3(fStepX[0] + originObject.transform.position.x, 0, fMiddle[0] + originObject.transform.position.z));
			avVertex[16] = new Vector3(fStepX[0],h,fMiddle[0]);
		} else {
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[0] + originObject.transform.position.x, 0, fStepZ[0] + originObject.transform.position.z));
			avVertex[16] = new Vector3(fMiddle[0],h,fStepZ[0]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[1] + originObject.transform.position.x, 0, fStepZ[0] + originObject.transform.position.z));
			avVertex[17] = new Vector3(fMiddle[1],h,fStepZ[0]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fStepX[0] + originObject.transform.position.x, 0, fMiddle[2] + originObject.transform.position.z));
			avVertex[18] = new Vector3(fStepX[0],h,fMiddle[2]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fStepX[3] + originObject.transform.position.x, 0, fMiddle[3] + originObject.transform.position.z));
			avVertex[19] = new Vector3(fStepX[3],h,fMiddle[3]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[4] + originObject.transform.position.x, 0, fStepZ[3] + originObject.transform.position.z));
			avVertex[20] = new Vector3(fMiddle[4],h,fStepZ[3]);
		}
		if( bz ) {
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[5] + originObject.transform.position.x, 0, fStepZ[3] + originObject.transform.position.z));
			avVertex[21] = new Vector3(fMiddle[5],h,fStepZ[3]);
		} else {
			float h = originTerrain.SampleHeight(new Vector3(fStepX[3] + originObject.transform.position.x, 0, fMiddle[5] + originObject.transform.position.z));
			avVertex[21] = new Vector3(fStepX[3],h,fMiddle[5]);
		}
		for(i=0;i<22;i++) {
			avUV[i].x = (avVertex[i].x - fStepX[0])/fMassSize;
			avUV[i].y = (avVertex[i].z - fStepZ[0])/fMassSize;
		}
		
		//	頂点インデックスの生成
		for(i=0;i<3;i++) {
			// Base quads: cell (i,j), entries from (i*3+j)*6, vertex l = i*4+j, triangles (l, l+4,
			// l+5) and (l, l+5, l+1).
			for(j=0;j<3;j++) {
				int k = (i*3+j)*6;//	INDEXNo
				int l = (i*4)+j;//	頂点No
				anTriangle[k+0] = l+0;
				anTriangle[k+1] = l+4;
				anTriangle[k+2] = l+4+1;
				anTriangle[k+3] = l+0;
				anTriangle[k+4] = l+4+1;
				anTriangle[k+5] = l+1;
			}
		}
		// Border cells get one index redirected to their edge vertex here. The triangles appended
		// at entries 54..71 fill the remaining wedge of each cell.
		i = 0;
		j = 0;
		int _index = (i*3+j)*6;//	INDEXNo
		if( bx ) {
			anTriangle[_index+1] = 16;
		}
		else {
			anTriangle[_index+5] = 16;
		}
		i = 0;
		j = 1;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+5] = 17;
		i = 1;
		j = 0;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+1] = 18;
		i = 1;
		j = 2;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+5] = 19;
		i = 2;
		j = 1;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+2] = 20;
		i = 2;
		j = 2;
		_index = (i*3+j)*6;//	INDEXNo
		if( bz ) {
			anTriangle[_index+1] = 21;
		}
		else {
			anTriangle[_index+5] = 21;
		}
		// Corner cell (0,0): the extra triangle's corners follow bx, either (16,4,5) or (16,5,1).
		i = 0;
		j = 0;
		int _vertex = (i*4)+j;//	頂点No
		if( bx ) {
			anTriangle[54] = 16;
			anTriangle[55] = _vertex+4;
			anTriangle[56] = _vertex+4+1;
		}
		else {
			anTriangle[54]   = 16;
			anTriangle[55]   = _vertex+4+1;
			anTriangle[56]   = _vertex+1;
		}
		i = 0;
		j = 1;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[57]   = 17;
		anTriangle[58]   = _vertex+4+1;
		anTriangle[59]   = _vertex+1;
		i = 1;
		j = 0;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[60]   = 18;
		anTriangle[61]   = _vertex+4;
		anTriangle[62]   = _vertex+4+1;
		i = 1;
		j = 2;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[63]   = _vertex+0;
		anTriangle[64]   = 19;
		anTriangle[65]   = _vertex+1;
		i = 2;
		j = 1;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[66]   = _vertex+0;
		anTriangle[67]   = 20;
		anTriangle[68]   = _vertex+4+1;
		i = 2;
		j = 2;
		_vertex = (i*4)+j;//	頂点No
		if( bz ) {
			anTriangle[69]   = _vertex+0;
			anTriangle[70]   = _vertex+4;
			anTriangle[71]   = 21;
		}
		else {
			anTriangle[69]   = _vertex+0;
			anTriangle[70]   = 21;
			anTriangle[71]   = _vertex+1;
		}
		
		// Vertices are assigned before triangles so that every index refers to an existing vertex.
		meshMass.vertices = avVertex;
		meshMass.uv = avUV;
		meshMass.triangles = anTriangle;
		meshMass.RecalculateBounds();
		meshMass.RecalculateNormals();
	}
	//###########
	//# デカール作成
	//###########
	private void MakeMass32(Mesh meshMass,  float fX,  float fZ ) {
		//	　圧縮メッシュのポジションの決定－－－－
		float[] fStepX = new float[4];
		float[] fStepZ = new float[4];
		float[] fMiddle = new float[6];
		// Outer bounds are fX ∓ fHalfMassSize, and the inner lines snap to cells and are clamped
		// so they do not pass the far bound.
		fStepX[0] = fX-fHalfMassSize;
		fStepX[1] = (int)((fStepX[0]+fCellSize)/fCellSize)*fCellSize;
		fStepX[2] = fStepX[1]+fCellSize;
		fStepX[3] = fX + fHalfMassSize;
		if( fStepX[2]>fStepX[3] ) {
			fStepX[2] = fStepX[3];
		}
		fStepZ[0] = fZ-fHalfMassSize;
		fStepZ[1] = (int)((fStepZ[0]+fCellSize)/fCellSize)*fCellSize;
		fStepZ[2] = fStepZ[1]+fCellSize;
		fStepZ[3] = fZ + fHalfMassSize;
		if( fStepZ[2]>fStepZ[3] ) {
			fStepZ[2] = fStepZ[3];
		}
		//	　中間点の決定－－－－－－－－－－－－－－－－
		bool bx,bz;
		{
			// bx and bz pick which edge of the two corner cells carries vertex 16 and vertex 21.
			bx = false;
			bz = false;
			//	xが高いなら
			if((fStepX[1]-fStepZ[1])!=0 && ((fStepZ[1]-fStepZ[0])/(fStepX[1]-fStepZ[1]))>1 ) { 
				bx = true; }
			//	zが高いなら
			if((fStepX[3]-fStepZ[2])!=0 && ((fStepZ[3]-fStepZ[2])/(fStepX[3]-fStepZ[2]))<1 ) {
				bz = true; }
		}
		//	xが低いなら、zがｚ側の影響
		if( bx ) { fMiddle[0] = fStepZ[1]-(fStepX[1]-fStepX[0]); } 
		else { fMiddle[0] = fStepX[1]-(fStepZ[1]-fStepZ[0]); }
		fMiddle[1] = fCellSize-(fStepZ[1]-fStepZ[0])+fStepX[1];
		fMiddle[2] = fCellSize-(fStepX[1]-fStepX[0])+fStepZ[1];
		fMiddle[3] = fStepX[3]-fStepX[2]+fStepZ[1];
		fMiddle[4] = fStepZ[3]-fStepZ[2]+fStepX[1];
		//	zが低いなら、xがｘ側の影響
		if( bz ) { fMiddle[5] = fStepX[2]+(fStepZ[3]-fStepZ[2]); } 
		else { fMiddle[5] = fStepZ[2]+(fStepX[3]-fStepX[2]); }
		//	　圧縮メッシュの頂点データのコピー－－－
		//	頂点配列の生成
		Vector3[] avVertex = new Vector3[22];
		Vector2[] avUV = new Vector2[22];
		int[] anTriangle = new int[72];
		int i,j;
		for(i=0;i<4;i++) {
			for(j=0;j<4;j++) {
				int k = (i*4)+j;
				float h = originTerrain.SampleHeight(new Vector3(fStepX[j] + originObject.transform.position.x, 0, fStepZ[i] + originObject.transform.position.z));
				avVertex[k] = new Vector3(fStepX[j],h,fStepZ[i]);
			}
		}
		// Vertex 16 lies at (x0, fMiddle[0]) when bx is set and at (fMiddle[0], z0) otherwise.
		if( bx ) {
			float h = originTerrain.SampleHeight(new Vector3(fStepX[0] + originObject.transform.position.x, 0, fMiddle[0] + originObject.transform.position.z));
			avVertex[16] = new Vector3(fStepX[0],h,fMiddle[0]);
		} else {
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[0] + originObject.transform.position.x, 0, fStepZ[0] + originObject.transform.position.z));
			avVertex[16] = new Vector3(fMiddle[0],h,fStepZ[0]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[1] + originObject.transform.position.x, 0, fStepZ[0] + originObject.transform.position.z));
			avVertex[17] = new Vector3(fMiddle[1],h,fStepZ[0]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fStepX[0] + originObject.transform.position.x, 0, fMiddle[2] + originObject.transform.position.z));
			avVertex[18] = new Vector3(fStepX[0],h,fMiddle[2]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fStepX[3] + originObject.transform.position.x, 0, fMiddle[3] + originObject.transform.position.z));
			avVertex[19] = new Vector3(fStepX[3],h,fMiddle[3]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[4] + originObject.transform.position.x, 0, fStepZ[3] + originObject.transform.position.z));
			avVertex[20] = new Vector3(fMiddle[4],h,fStepZ[3]);
		}
		if( bz ) {
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[5] + originObject.transform.position.x, 0, fStepZ[3] + originObject.transform.position.z));
			avVertex[21] = new Vector3(fMiddle[5],h,fStepZ[3]);
		} else {
			float h = originTerrain.SampleHeight(new Vector3(fStepX[3] + originObject.transform.position.x, 0, fMiddle[5] + originObject.transform.position.z));
			avVertex[21] = new Vector3(fStepX[3],h,fMiddle[5]);
		}
		for(i=0;i<22;i++) {
			avUV[i].x = (avVertex[i].x - fStepX[0])/fMassSize;
			avUV[i].y = (avVertex[i].z - fStepZ[0])/fMassSize;
		}
		
		//	頂点インデックスの生成
		for(i=0;i<3;i++) {
			// Base quads are split along the l → l+5 diagonal, giving 54 entries for the nine
			// cells.
			for(j=0;j<3;j++) {
				int k = (i*3+j)*6;//	INDEXNo
				int l = (i*4)+j;//	頂点No
				anTriangle[k+0] = l+0;
				anTriangle[k+1] = l+4;
				anTriangle[k+2] = l+4+1;
				anTriangle[k+3] = l+0;
				anTriangle[k+4] = l+4+1;
				anTriangle[k+5] = l+1;
			}
		}
		i = 0;
		j = 0;
		int _index = (i*3+j)*6;//	INDEXNo
		if( bx ) {
			anTriangle[_index+1] = 16;
		}
		else {
			anTriangle[_index+5] = 16;
		}
		i = 0;
		j = 1;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+5] = 17;
		i = 1;
		j = 0;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+1] = 18;
		i = 1;
		j = 2;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+5] = 19;
		i = 2;
		j = 1;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+2] = 20;
		i = 2;
		j = 2;
		_index = (i*3+j)*6;//	INDEXNo
		if( bz ) {
			anTriangle[_index+1] = 21;
		}
		else {
			anTriangle[_index+5] = 21;
		}
		// Entries 54..71 hold the six extra triangles, in the order of vertices 16 to 21.
		i = 0;
		j = 0;
		int _vertex = (i*4)+j;//	頂点No
		if( bx ) {
			anTriangle[54] = 16;
			anTriangle[55] = _vertex+4;
			anTriangle[56] = _vertex+4+1;
		}
		else {
			anTriangle[54]   = 16;
			anTriangle[55]   = _vertex+4+1;
			anTriangle[56]   = _vertex+1;
		}
		i = 0;
		j = 1;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[57]   = 17;
		anTriangle[58]   = _vertex+4+1;
		anTriangle[59]   = _vertex+1;
		i = 1;
		j = 0;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[60]   = 18;
		anTriangle[61]   = _vertex+4;
		anTriangle[62]   = _vertex+4+1;
		i = 1;
		j = 2;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[63]   = _vertex+0;
		anTriangle[64]   = 19;
		anTriangle[65]   = _vertex+1;
		i = 2;
		j = 1;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[66]   = _vertex+0;
		anTriangle[67]   = 20;
		anTriangle[68]   = _vertex+4+1;
		i = 2;
		j = 2;
		_vertex = (i*4)+j;//	頂点No
		if( bz ) {
			anTriangle[69]   = _vertex+0;
			anTriangle[70]   = _vertex+4;
			anTriangle[71]   = 21;
		}
		else {
			anTriangle[69]   = _vertex+0;
			anTriangle[70]   = 21;
			anTriangle[71]   = _vertex+1;
		}
		
		// The mesh parameter gets vertices, UVs and then triangles, with bounds and normals
		// recomputed last.
		meshMass.vertices = avVertex;
		meshMass.uv = avUV;
		meshMass.triangles = anTriangle;
		meshMass.RecalculateBounds();
		meshMass.RecalculateNormals();
	}
	//###########
	//# デカール作成
	//###########
	private void MakeMass33(Mesh meshMass,  float fX,  float fZ ) {
		//	　圧縮メッシュのポジションの決定－－－－
		float[] fStepX = new float[4];
		float[] fStepZ = new float[4];
		float[] fMiddle = new float[6];
		// Example: fX 3.3, fHalfMassSize 1, fCellSize 1 gives x lines at 2.3, 3, 4 and 4.3.
		fStepX[0] = fX-fHalfMassSize;
		fStepX[1] = (int)((fStepX[0]+fCellSize)/fCellSize)*fCellSize;
		fStepX[2] = fStepX[1]+fCellSize;
		fStepX[3] = fX + fHalfMassSize;
		if( fStepX[2]>fStepX[3] ) {
			fStepX[2] = fStepX[3];
		}
		fStepZ[0] = fZ-fHalfMassSize;
		fStepZ[1] = (int)((fStepZ[0]+fCellSize)/fCellSize)*fCellSize;
		fStepZ[2] = fStepZ[1]+fCellSize;
		fStepZ[3] = fZ + fHalfMassSize;
		if( fStepZ[2]>fStepZ[3] ) {
			fStepZ[2] = fStepZ[3];
		}
		//	　中間点の決定－－－－－－－－－－－－－－－－
		bool bx,bz;
		{
			// Same bx/bz tests as in MakeMass22, each guarded against a zero divisor.
			bx = false;
			bz = false;
			//	xが高いなら
			if((fStepX[1]-fStepZ[1])!=0 && ((fStepZ[1]-fStepZ[0])/(fStepX[1]-fStepZ[1]))>1 ) { 
				bx = true; }
			//	zが高いなら
			if((fStepX[3]-fStepZ[2])!=0 && ((fStepZ[3]-fStepZ[2])/(fStepX[3]-fStepZ[2]))<1 ) {
				bz = true; }
		}
		//	xが低いなら、zがｚ側の影響
		if( bx ) { fMiddle[0] = fStepZ[1]-(fStepX[1]-fStepX[0]); } 
		else { fMiddle[0] = fStepX[1]-(fStepZ[1]-fStepZ[0]); }
		fMiddle[1] = fCellSize-(fStepZ[1]-fStepZ[0])+fStepX[1];
		fMiddle[2] = fCellSize-(fStepX[1]-fStepX[0])+fStepZ[1];
		fMiddle[3] = fStepX[3]-fStepX[2]+fStepZ[1];
		fMiddle[4] = fStepZ[3]-fStepZ[2]+fStepX[1];
		//	zが低いなら、xがｘ側の影響
		if( bz ) { fMiddle[5] = fStepX[2]+(fStepZ[3]-fStepZ[2]); } 
		else { fMiddle[5] = fStepZ[2]+(fStepX[3]-fStepX[2]); }
		//	　圧縮メッシュの頂点データのコピー－－－
		//	頂点配列の生成
		Vector3[] avVertex = new Vector3[22];
		Vector2[] avUV = new Vector2[22];
		int[] anTriangle = new int[72];
		int i,j;
		for(i=0;i<4;i++) {
			for(j=0;j<4;j++) {
				int k = (i*4)+j;
				float h = originTerrain.SampleHeight(new Vector3(fStepX[j] + originObject.transform.position.x, 0, fStepZ[i] + originObject.transform.position.z));
				avVertex[k] = new Vector3(fStepX[j],h,fStepZ[i]);
			}
		}
		// The corner-cell edge vertex follows bx; vertex 21 below follows bz in the same way.
		if( bx ) {
			float h = originTerrain.SampleHeight(new Vector3(fStepX[0] + originObject.transform.position.x, 0, fMiddle[0] + originObject.transform.position.z));
			avVertex[16] = new Vector3(fStepX[0],h,fMiddle[0]);
		} else {
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[0] + originObject.transform.position.x, 0, fStepZ[0] + originObject.transform.position.z));
			avVertex[16] = new Vector3(fMiddle[0],h,fStepZ[0]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[1] + originObject.transform.position.x, 0, fStepZ[0] + originObject.transform.position.z));
			avVertex[17] = new Vector3(fMiddle[1],h,fStepZ[0]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fStepX[0] + originObject.transform.position.x, 0, fMiddle[2] + originObject.transform.position.z));
			avVertex[18] = new Vector3(fStepX[0],h,fMiddle[2]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fStepX[3] + originObject.transform.position.x, 0, fMiddle[3] + originObject.transform.position.z));
			avVertex[19] = new Vector3(fStepX[3],h,fMiddle[3]);
		}
		{
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[4] + originObject.transform.position.x, 0, fStepZ[3] + originObject.transform.position.z));
			avVertex[20] = new Vector3(fMiddle[4],h,fStepZ[3]);
		}
		if( bz ) {
			float h = originTerrain.SampleHeight(new Vector3(fMiddle[5] + originObject.transform.position.x, 0, fStepZ[3] + originObject.transform.position.z));
			avVertex[21] = new Vector3(fMiddle[5],h,fStepZ[3]);
		} else {
			float h = originTerrain.SampleHeight(new Vector3(fStepX[3] + originObject.transform.position.x, 0, fMiddle[5] + originObject.transform.position.z));
			avVertex[21] = new Vector3(fStepX[3],h,fMiddle[5]);
		}
		for(i=0;i<22;i++) {
			avUV[i].x = (avVertex[i].x - fStepX[0])/fMassSize;
			avUV[i].y = (avVertex[i].z - fStepZ[0])/fMassSize;
		}
		
		//	頂点インデックスの生成
		for(i=0;i<3;i++) {
			// Nine quads, two triangles each, sharing the l → l+5 diagonal.
			for(j=0;j<3;j++) {
				int k = (i*3+j)*6;//	INDEXNo
				int l = (i*4)+j;//	頂点No
				anTriangle[k+0] = l+0;
				anTriangle[k+1] = l+4;
				anTriangle[k+2] = l+4+1;
				anTriangle[k+3] = l+0;
				anTriangle[k+4] = l+4+1;
				anTriangle[k+5] = l+1;
			}
		}
		// Patches for the border cells. Each one redirects a single index to an edge vertex, and
		// the triangles added from entry 54 close the gap.
		i = 0;
		j = 0;
		int _index = (i*3+j)*6;//	INDEXNo
		if( bx ) {
			anTriangle[_index+1] = 16;
		}
		else {
			anTriangle[_index+5] = 16;
		}
		i = 0;
		j = 1;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+5] = 17;
		i = 1;
		j = 0;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+1] = 18;
		i = 1;
		j = 2;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+5] = 19;
		i = 2;
		j = 1;
		_index = (i*3+j)*6;//	INDEXNo
		anTriangle[_index+2] = 20;
		i = 2;
		j = 2;
		_index = (i*3+j)*6;//	INDEXNo
		if( bz ) {
			anTriangle[_index+1] = 21;
		}
		else {
			anTriangle[_index+5] = 21;
		}
		// Extra triangles: (16,…) for cell (0,0), (17,6,2), (18,8,9), (6,19,7), (9,20,14), and
		// then the bz-dependent triangle for cell (2,2).
		i = 0;
		j = 0;
		int _vertex = (i*4)+j;//	頂点No
		if( bx ) {
			anTriangle[54] = 16;
			anTriangle[55] = _vertex+4;
			anTriangle[56] = _vertex+4+1;
		}
		else {
			anTriangle[54]   = 16;
			anTriangle[55]   = _vertex+4+1;
			anTriangle[56]   = _vertex+1;
		}
		i = 0;
		j = 1;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[57]   = 17;
		anTriangle[58]   = _vertex+4+1;
		anTriangle[59]   = _vertex+1;
		i = 1;
		j = 0;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[60]   = 18;
		anTriangle[61]   = _vertex+4;
		anTriangle[62]   = _vertex+4+1;
		i = 1;
		j = 2;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[63]   = _vertex+0;
		anTriangle[64]   = 19;
		anTriangle[65]   = _vertex+1;
		i = 2;
		j = 1;
		_vertex = (i*4)+j;//	頂点No
		anTriangle[66]   = _vertex+0;
		anTriangle[67]   = 20;
		anTriangle[68]   = _vertex+4+1;
		i = 2;
		j = 2;
		_vertex = (i*4)+j;//	頂点No
		if( bz ) {
			anTriangle[69]   = _vertex+0;
			anTriangle[70]   = _vertex+4;
			anTriangle[71]   = 21;
		}
		else {
			anTriangle[69]   = _vertex+0;
			anTriangle[70]   = 21;
			anTriangle[71]   = _vertex+1;
		}
		
		// Vertices go before triangles; RecalculateNormals then derives normals from the
		// triangles, since no normals are set here.
		meshMass.vertices = avVertex;
		meshMass.uv = avUV;
		meshMass.triangles = anTriangle;
		meshMass.RecalculateBounds();
		meshMass.RecalculateNormals();
	}

}
