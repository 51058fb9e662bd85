using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class CoreProbe : MonoBehaviour
	{
		public static List<string> Log = new List<string>();
		public CoreProbe m_partner;
		public GameObject m_outside;
		public int m_count;
		int m_private = 5;

		void Awake() { Log.Add("Awake " + name + " " + m_private); }
		void OnEnable() { Log.Add("OnEnable " + name); }
		void Start() { Log.Add("Start " + name); }
		void Update() { Log.Add("Update " + name); }
		void LateUpdate() { Log.Add("LateUpdate " + name); }
		void OnDisable() { Log.Add("OnDisable " + name); }
		void OnDestroy() { Log.Add("OnDestroy " + name); }

		public IEnumerator Wait(float seconds)
		{
			Log.Add("begin");
			yield return new WaitForSeconds(seconds);
			Log.Add("waited " + Time.time.ToString("0.0"));
			yield return Inner();
			Log.Add("end");
		}

		IEnumerator Inner()
		{
			yield return null;
			Log.Add("inner");
		}
	}

	public class CoreProbeControls : MonoBehaviour
	{
		public CoreProbe m_probe;
		public Transform m_panel;
		public GameObject[] m_items;
		public string m_title;
	}

	[Collection("Engine")]
	public class EngineCoreTests : IDisposable
	{
		public EngineCoreTests()
		{
			PlayerLoop.Reset();
			CoreProbe.Log.Clear();
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
		}

		[Fact]
		public void MessagesComeInUnityOrder()
		{
			GameObject go = new GameObject("A");
			CoreProbe probe = go.AddComponent<CoreProbe>();
			PlayerLoop.RunFrame();
			go.SetActive(false);
			go.SetActive(true);
			UnityEngine.Object.Destroy(go);
			Assert.True(go);
			PlayerLoop.RunFrame();

			Assert.Equal(new[] { "Awake A 5", "OnEnable A", "Start A", "Update A", "LateUpdate A", "OnDisable A", "OnEnable A",
				"Update A", "LateUpdate A", "OnDisable A", "OnDestroy A" }, CoreProbe.Log);
			Assert.True(go == null);
			Assert.False(probe);
			Assert.Null(GameObject.Find("A"));
		}

		[Fact]
		public void InactiveObjectWaitsForAwakeUntilActivated()
		{
			GameObject parent = new GameObject("P");
			parent.SetActive(false);
			GameObject child = new GameObject("C");
			child.transform.SetParent(parent.transform);
			child.AddComponent<CoreProbe>();
			PlayerLoop.RunFrame();
			Assert.Empty(CoreProbe.Log);

			parent.SetActive(true);
			Assert.Equal(new[] { "Awake C 5", "OnEnable C" }, CoreProbe.Log);
			Assert.Same(child, GameObject.Find("P/C"));
		}

		[Fact]
		public void CoroutineWaitsSecondsThenRunsNestedEnumerator()
		{
			CoreProbe probe = new GameObject("A").AddComponent<CoreProbe>();
			CoreProbe.Log.Clear();
			probe.StartCoroutine(probe.Wait(0.5f));
			Assert.Equal(new[] { "begin" }, CoreProbe.Log);

			for (int i = 0; i < 20; i++)
			{
				PlayerLoop.RunFrame(0.1f);
			}
			CoreProbe.Log.RemoveAll(s => s.StartsWith("Start") || s.StartsWith("Update") || s.StartsWith("LateUpdate"));
			Assert.Equal(new[] { "begin", "waited 0.5", "inner", "end" }, CoreProbe.Log);
		}

		[Fact]
		public void InstantiateCopiesTreeAndRemapsInnerReferences()
		{
			GameObject outside = new GameObject("Outside");
			GameObject root = new GameObject("Root");
			GameObject child = new GameObject("Child");
			child.transform.SetParent(root.transform);
			child.transform.localPosition = new Vector3(1, 2, 3);
			CoreProbe a = root.AddComponent<CoreProbe>();
			CoreProbe b = child.AddComponent<CoreProbe>();
			a.m_partner = b;
			a.m_outside = outside;
			a.m_count = 7;
			CoreProbe.Log.Clear();

			GameObject copy = UnityEngine.Object.Instantiate(root);

			CoreProbe ca = copy.GetComponent<CoreProbe>();
			Assert.Equal("Root(Clone)", copy.name);
			Assert.NotSame(b, ca.m_partner);
			Assert.Same(copy.transform.Find("Child").gameObject, ca.m_partner.gameObject);
			Assert.Same(outside, ca.m_outside);
			Assert.Equal(7, ca.m_count);
			Assert.Equal(new Vector3(1, 2, 3), ca.m_partner.transform.localPosition);
			Assert.Equal(new[] { "Awake Root(Clone) 5", "OnEnable Root(Clone)", "Awake Child 5", "OnEnable Child" }, CoreProbe.Log);
		}

		[Fact]
		public void ViewLoadsTemplateThatInstantiateBinds()
		{
			string dir = Path.Combine(Path.GetTempPath(), "h1-views-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UI"));
			File.WriteAllLines(Path.Combine(dir, "UI", "ProbeDlg.view"), new[]
			{
				"# a test view",
				"/ : RectTransform CoreProbeControls",
				"Panel : RectTransform",
				"Panel/Item#1 : CoreProbe",
				"!Panel/Item#2",
				"CoreProbeControls.m_probe = Panel/Item",
				"CoreProbeControls.m_panel = Panel",
				"CoreProbeControls.m_items = Panel/Item#1, Panel/Item#2",
				"CoreProbeControls.m_title = Hello\\nWorld",
				"Panel:RectTransform.sizeDelta = 200,50",
			});
			File.WriteAllText(Path.Combine(dir, "UI", "Note.json"), "{\"a\":1}");
			ResourceFiles.Folders.Add(dir);
			try
			{
				GameObject template = Resources.Load("ui/probedlg") as GameObject;
				Assert.Empty(CoreProbe.Log);
				GameObject dlg = UnityEngine.Object.Instantiate(template);

				CoreProbeControls controls = dlg.GetComponent<CoreProbeControls>();
				Assert.Same(dlg.transform.Find("Panel"), controls.m_panel);
				Assert.Same(dlg.transform.Find("Panel").GetChild(0).gameObject, controls.m_probe.gameObject);
				Assert.False(controls.m_items[1].activeSelf);
				Assert.Equal("Hello\nWorld", controls.m_title);
				Assert.Equal(200f, ((RectTransform)controls.m_panel).rect.width);
				Assert.Equal(new[] { "Awake Item 5", "OnEnable Item" }, CoreProbe.Log);
				Assert.Null(Resources.Load<TextAsset>("UI/Missing"));
				Assert.Equal("{\"a\":1}", ((TextAsset)Resources.Load("UI/Note")).text);
			}
			finally
			{
				ResourceFiles.Folders.Remove(dir);
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void PlayerPrefsSurviveARestart()
		{
			string file = Path.Combine(Path.GetTempPath(), "h1-prefs-" + Guid.NewGuid().ToString("N") + ".json");
			string old = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", file);
			try
			{
				PlayerLoop.Reset();
				PlayerPrefs.SetInt("level", 12);
				PlayerPrefs.SetString("name", "Ann");
				PlayerPrefs.DeleteKey("name");
				PlayerLoop.Reset();

				Assert.Equal(12, PlayerPrefs.GetInt("level"));
				Assert.False(PlayerPrefs.HasKey("name"));
				Assert.Equal("none", PlayerPrefs.GetString("level", "none"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", old);
				PlayerLoop.Reset();
				File.Delete(file);
			}
		}
	}
}
