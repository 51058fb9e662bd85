using System;
using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class EngineMathTests : IDisposable
	{
		public EngineMathTests()
		{
			PlayerLoop.Reset();
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
		}

		static void Near(Vector3 expected, Vector3 actual)
		{
			Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
		}

		[Fact]
		public void EulerRotatesLeftHandedAndReadsBack()
		{
			Near(Vector3.right, Quaternion.Euler(0f, 90f, 0f) * Vector3.forward);
			Near(new Vector3(0f, -1f, 0f), Quaternion.Euler(90f, 0f, 0f) * Vector3.forward);
			Near(new Vector3(30f, 45f, 60f), Quaternion.Euler(30f, 45f, 60f).eulerAngles);
			Near(new Vector3(350f, 270f, 0f), Quaternion.Euler(-10f, -90f, 0f).eulerAngles);
		}

		// The territory camera's tap: screen point -> ray -> ground plane, and back to the screen.
		[Fact]
		public void CameraRayMeetsGroundPlaneWhereTheCameraLooks()
		{
			GameObject go = new GameObject("cam");
			Camera cam = go.AddComponent<Camera>();
			go.transform.position = new Vector3(0f, 10f, -10f);
			go.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
			Plane ground = new Plane(Vector3.up, Vector3.zero);

			Ray ray = cam.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
			float distance;
			Assert.True(ground.Raycast(ray, out distance));
			Near(Vector3.zero, ray.GetPoint(distance));
			Near(new Vector3(Screen.width / 2f, Screen.height / 2f, Mathf.Sqrt(200f)), cam.WorldToScreenPoint(Vector3.zero));

			Ray up = new Ray(Vector3.one, Vector3.up);
			Assert.False(ground.Raycast(up, out distance));
		}

		// Blocky buildings grow their blocks through min/max and Encapsulate.
		[Fact]
		public void BoundsKeepMinMaxAndEncapsulate()
		{
			Bounds b = new Bounds(new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f));
			b.max = new Vector3(3f, 2f, 1f);
			Near(new Vector3(-1f, 0f, -1f), b.min);
			Near(new Vector3(4f, 2f, 2f), b.size);
			b.Encapsulate(new Vector3(0f, 5f, 0f));
			Near(new Vector3(1f, 2.5f, 0f), b.center);
		}

		[Fact]
		public void MeshComputesBoundsNormalsAndInstancesPerFilter()
		{
			GameObject go = new GameObject("quad");
			MeshFilter filter = go.AddComponent<MeshFilter>();
			Mesh mesh = filter.mesh;
			mesh.vertices = new Vector3[] { Vector3.zero, Vector3.up, new Vector3(1f, 1f, 0f), Vector3.right };
			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
			mesh.RecalculateNormals();
			Near(new Vector3(1f, 1f, 0f), mesh.bounds.size);
			Near(new Vector3(0f, 0f, -1f), mesh.normals[3]);
			Assert.Throws<ArgumentException>(() => mesh.triangles = new int[] { 0, 1, 9 });

			GameObject copy = UnityEngine.Object.Instantiate(go);
			Mesh copied = copy.GetComponent<MeshFilter>().mesh;
			copied.vertices = new Vector3[4];
			Assert.Equal(4, filter.mesh.vertices.Length);
			Near(Vector3.up, filter.mesh.vertices[1]);
		}

		// The building poke casts against the scene's colliders and takes the nearest.
		[Fact]
		public void PhysicsRaycastHitsNearestColliderBox()
		{
			GameObject near = GameObject.CreatePrimitive(PrimitiveType.Cube);
			near.transform.position = new Vector3(0f, 0f, 5f);
			GameObject far = GameObject.CreatePrimitive(PrimitiveType.Cube);
			far.transform.position = new Vector3(0f, 0f, 9f);

			RaycastHit hit;
			Assert.True(Physics.Raycast(Vector3.zero, Vector3.forward, out hit, 100f));
			Assert.Same(near, hit.collider.gameObject);
			Assert.Equal(4.5f, hit.distance, 3);
			Assert.Equal(2, Physics.RaycastAll(Vector3.zero, Vector3.forward, 100f).Length);
			Assert.False(Physics.Raycast(Vector3.zero, Vector3.forward, out hit, 4f));
		}

		// A dialog closes once its out-state has been entered and played to the end.
		[Fact]
		public void AnimatorEntersPlayedStateByHash()
		{
			Animator animator = new GameObject("dlg").AddComponent<Animator>();
			int popOut = Animator.StringToHash("Idle");
			Assert.Equal(2081823275, popOut);
			Assert.False(animator.HasState(0, popOut));

			animator.Play("Idle");
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
			Assert.True(animator.HasState(0, popOut));
			Assert.Equal(popOut, info.shortNameHash);
			Assert.True(info.IsName("Base Layer.Idle"));
			Assert.True(info.normalizedTime >= 1f);
		}
	}
}
