using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class EngineUiTests
	{
		static GameObject UiObject(string name, GameObject parent)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<RectTransform>();
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static PlayerConsole NewScreen(out GameObject dlg)
		{
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			dlg = UiObject("Dlg", GameObject.Find(PlayerConsole.CanvasName));
			PlayerConsole console = new PlayerConsole(1, false);
			console.RunFrames(1);
			return console;
		}

		[Fact]
		public void ClickFiresButtonOnlyWhenInteractable()
		{
			GameObject dlg;
			PlayerConsole console = NewScreen(out dlg);
			Button button = UiObject("ok", dlg).AddComponent<Button>();
			int clicks = 0;
			button.onClick.AddListener(() => clicks++);

			Assert.Equal("clicked UGUI Canvas/Dlg/ok", console.Execute("click UGUI Canvas/Dlg/ok"));
			Assert.Equal(1, clicks);

			button.interactable = false;
			Assert.Contains("not interactable", console.Execute("click UGUI Canvas/Dlg/ok"));
			Assert.Equal(1, clicks);

			Assert.StartsWith("no active object", console.Execute("click UGUI Canvas/Dlg/missing"));
		}

		[Fact]
		public void TapClicksTheButtonUnderThePointUnlessAGroupBlocksRaycasts()
		{
			GameObject dlg;
			PlayerConsole console = NewScreen(out dlg);
			GameObject ok = UiObject("ok", dlg);
			ok.AddComponent<Image>();
			int clicks = 0;
			ok.AddComponent<Button>().onClick.AddListener(() => clicks++);
			string center = (Screen.width / 2) + " " + (Screen.height / 2);

			console.Execute("tap 1 1");
			Assert.Equal(0, clicks);
			console.Execute("tap " + center);
			Assert.Equal(1, clicks);

			dlg.AddComponent<CanvasGroup>().blocksRaycasts = false;
			console.Execute("tap " + center);
			Assert.Equal(1, clicks);
		}

		[Fact]
		public void ToggleInGroupSwitchesTheOtherOff()
		{
			GameObject dlg;
			PlayerConsole console = NewScreen(out dlg);
			ToggleGroup group = dlg.AddComponent<ToggleGroup>();
			Toggle a = UiObject("a", dlg).AddComponent<Toggle>();
			Toggle b = UiObject("b", dlg).AddComponent<Toggle>();
			a.group = group;
			b.group = group;
			a.isOn = true;
			bool? bChanged = null;
			b.onValueChanged.AddListener(on => bChanged = on);

			console.Execute("click UGUI Canvas/Dlg/b");
			Assert.True(b.isOn);
			Assert.False(a.isOn);
			Assert.True(bChanged);

			// The last one on stays on: the group does not allow all off.
			console.Execute("click UGUI Canvas/Dlg/b");
			Assert.True(b.isOn);
		}

		[Fact]
		public void ShowPrintsActiveObjectsWithTheirTexts()
		{
			GameObject dlg;
			PlayerConsole console = NewScreen(out dlg);
			UiObject("title", dlg).AddComponent<Text>().text = "Welcome";
			GameObject hidden = UiObject("hidden", dlg);
			hidden.AddComponent<Text>().text = "Secret";
			hidden.SetActive(false);
			UiObject("name", dlg).AddComponent<InputField>();
			UiObject("item", dlg).AddComponent<Text>().text = "one";
			UiObject("item", dlg).AddComponent<Text>().text = "two";

			Assert.StartsWith("typed into UGUI Canvas/Dlg/name", console.Execute("type UGUI Canvas/Dlg/name Bob Smith"));
			string screen = console.Execute("show");

			Assert.Contains("  UGUI Canvas/Dlg/title \"Welcome\"", screen);
			Assert.Contains("UGUI Canvas/Dlg/name [input \"Bob Smith\"]", screen);
			Assert.Contains("UGUI Canvas/Dlg/item#2 \"two\"", screen);
			Assert.DoesNotContain("Secret", screen);
		}
	}
}
