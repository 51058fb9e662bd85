using System;
using UnityEngine;
using UnityEngine.UI;

public class CheatSelectorDlg_UGUI : Form_UGUI
{
	private CheatSelectorDlg_Controls m_control;
	private static bool m_UIOff;

	private static bool m_ExecutionsEnabled = false;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Cheats", FormLayer_UGUI.MAIN);
		this.m_control = base.Panel.GetComponent<CheatSelectorDlg_Controls>();
	}

	public override void SetComponent()
	{
		this.m_control.m_txtHeader.text = "CHEATS";
		this.m_control.m_btnClose.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickClose));
		this.m_control.m_objButtonTemplate.SetActive(false);
		this.m_control.m_objToggleTemplate.SetActive(false);
		foreach (Transform item in this.m_control.m_objButtonTemplate.transform.parent)
		{
			Transform transform = item;
			if (transform.gameObject != this.m_control.m_objButtonTemplate && transform.gameObject != this.m_control.m_objToggleTemplate)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.SetActive(true);
		gameObject.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheat));
		gameObject.transform.Find("btn_txt").GetComponent<Text>().text = "SOLDIERS";
		GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject2.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		gameObject2.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject2.SetActive(true);
		gameObject2.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatShard));
		gameObject2.transform.Find("btn_txt").GetComponent<Text>().text = "SOLDIER SHARDS";
		GameObject gameObject3 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject3.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		gameObject3.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject3.SetActive(true);
		gameObject3.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatPatch));
		gameObject3.transform.Find("btn_txt").GetComponent<Text>().text = "PATCHES";
		GameObject gameObject4 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject4.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		gameObject4.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject4.SetActive(true);
		gameObject4.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatEnhancement));
		gameObject4.transform.Find("btn_txt").GetComponent<Text>().text = "ENHANCEMENTS";
		GameObject gameObject5 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject5.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		gameObject5.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject5.SetActive(true);
		gameObject5.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatMission));
		gameObject5.transform.Find("btn_txt").GetComponent<Text>().text = "MISSIONS";
		GameObject gameObject6 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject6.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		gameObject6.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject6.SetActive(true);
		gameObject6.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatMap));
		gameObject6.transform.Find("btn_txt").GetComponent<Text>().text = "BATTLE MAPS";
		GameObject gameObject7 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject7.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		gameObject7.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject7.SetActive(true);
		gameObject7.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatSoldierEnhance));
		gameObject7.transform.Find("btn_txt").GetComponent<Text>().text = "SOLDIER ENHANCE";
		GameObject gameObject8 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objToggleTemplate);
		gameObject8.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		gameObject8.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject8.SetActive(true);
		gameObject8.transform.GetComponent<Toggle>().onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnClickExecutions));
		gameObject8.transform.Find("btn_txt").GetComponent<Text>().text = "EXECUTIONS ON/OFF";
		if (CheatSelectorDlg_UGUI.m_ExecutionsEnabled)
		{
			gameObject8.transform.GetComponent<Toggle>().isOn = true;
		}
		GameObject gameObject9 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objToggleTemplate);
		gameObject9.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		gameObject9.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject9.SetActive(true);
		gameObject9.transform.GetComponent<Toggle>().onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnClickBattlePlates));
		gameObject9.transform.Find("btn_txt").GetComponent<Text>().text = "BATTLE PLATES ON/OFF";
		if (Battle.IsPlateOverride)
		{
			gameObject9.transform.GetComponent<Toggle>().isOn = true;
		}
		GameObject gameObject10 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objToggleTemplate);
		gameObject10.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		gameObject10.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject10.SetActive(true);
		gameObject10.transform.GetComponent<Toggle>().onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnClickUIOff));
		gameObject10.transform.Find("btn_txt").GetComponent<Text>().text = "ABILITY UI ON/OFF";
		if (CheatSelectorDlg_UGUI.m_UIOff)
		{
			gameObject10.transform.GetComponent<Toggle>().isOn = true;
		}
		GameObject gameObject11 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject11.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		gameObject11.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject11.SetActive(true);
		gameObject11.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatLevelUp));
		gameObject11.transform.Find("btn_txt").GetComponent<Text>().text = "Level Up";
		GameObject gameObject12 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objToggleTemplate);
		gameObject12.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		gameObject12.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject12.SetActive(true);
		gameObject12.transform.GetComponent<Toggle>().onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnClickFPS));
		gameObject12.transform.Find("btn_txt").GetComponent<Text>().text = "FPS INDICATOR ON/OFF";
		if (NmMainFrameWork.showFPS)
		{
			gameObject12.transform.GetComponent<Toggle>().isOn = true;
		}
		GameObject gameObject13 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objToggleTemplate);
		gameObject13.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		gameObject13.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject13.SetActive(true);
		gameObject13.transform.GetComponent<Toggle>().onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnClickShowDownloadList));
		gameObject13.transform.Find("btn_txt").GetComponent<Text>().text = "SHOW DOWNLOAD LIST ON/OFF";
		if (NmMainFrameWork.m_showFilesBeingDownloaded)
		{
			gameObject13.transform.GetComponent<Toggle>().isOn = true;
		}
		GameObject gameObject14 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject14.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		gameObject14.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject14.SetActive(true);
		gameObject14.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickDefaultAI));
		gameObject14.transform.Find("btn_txt").GetComponent<Text>().text = "Default AI";
		GameObject gameObject15 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject15.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		gameObject15.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject15.SetActive(true);
		gameObject15.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickForceAISkill1));
		gameObject15.transform.Find("btn_txt").GetComponent<Text>().text = "Force AI Skill 1";
		GameObject gameObject16 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject16.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		gameObject16.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject16.SetActive(true);
		gameObject16.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickForceAISkill2));
		gameObject16.transform.Find("btn_txt").GetComponent<Text>().text = "Force AI Skill 2";
		GameObject gameObject17 = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		gameObject17.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		gameObject17.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject17.SetActive(true);
		gameObject17.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCharacterChecker));
		gameObject17.transform.Find("btn_txt").GetComponent<Text>().text = "Character Checker";
	}

	private void OnClickClose()
	{
		base.Close();
	}

	private void OnClickCheat()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHARACTER_CHEAT_DLG);
	}

	private void OnClickCheatShard()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHARACTER_SHARD_CHEAT_DLG);
	}

	private void OnClickCheatPatch()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PATCH_CHEAT_DLG);
	}

	private void OnClickCheatEnhancement()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.ENHANCEMENT_CHEAT_DLG);
	}

	private void OnClickCheatMission()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MISSION_CHEAT_DLG);
	}

	private void OnClickCheatMap()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAP_CHEAT_DLG);
	}

	private void OnClickCheatSoldierEnhance()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHARACTER_ENHANCE_CHEAT_DLG);
	}

	private void OnClickExecutions(bool isOn)
	{
		PROTOCOL.GAME.GS_EXECUTION_OVERRIDE_NFY gS_EXECUTION_OVERRIDE_NFY = new PROTOCOL.GAME.GS_EXECUTION_OVERRIDE_NFY();
		gS_EXECUTION_OVERRIDE_NFY.i8ForceExecutions = (byte)(isOn ? 1 : 0);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_EXECUTION_OVERRIDE_NFY, gS_EXECUTION_OVERRIDE_NFY);
		CheatSelectorDlg_UGUI.m_ExecutionsEnabled = isOn;
	}

	private void OnClickCheatLevelUp()
	{
		NrTSingleton<ChatManager>.Instance.SendMessage(CHAT_TYPE.LOCAL, "/lu 0 ");
	}

	private void OnClickBattlePlates(bool isOn)
	{
		Battle.IsPlateOverride = isOn;
	}

	private void OnClickUIOff(bool isOn)
	{
		Battle_Control_Dlg_UGUI.m_bTurnOffUI = isOn;
		CheatSelectorDlg_UGUI.m_UIOff = isOn;
	}

	private void OnClickFPS(bool isOn)
	{
		NmMainFrameWork.showFPS = isOn;
	}

	private void OnClickShowDownloadList(bool isOn)
	{
		NmMainFrameWork.m_showFilesBeingDownloaded = isOn;
	}

	private void OnClickDefaultAI()
	{
		PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY gS_FORCE_AI_SKILL_NFY = new PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY();
		gS_FORCE_AI_SKILL_NFY.i8SkillSlot = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_FORCE_AI_SKILL_NFY, gS_FORCE_AI_SKILL_NFY);
	}

	private void OnClickForceAISkill1()
	{
		PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY gS_FORCE_AI_SKILL_NFY = new PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY();
		gS_FORCE_AI_SKILL_NFY.i8SkillSlot = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_FORCE_AI_SKILL_NFY, gS_FORCE_AI_SKILL_NFY);
	}

	private void OnClickForceAISkill2()
	{
		PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY gS_FORCE_AI_SKILL_NFY = new PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY();
		gS_FORCE_AI_SKILL_NFY.i8SkillSlot = 2;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_FORCE_AI_SKILL_NFY, gS_FORCE_AI_SKILL_NFY);
	}

	private void OnClickCharacterChecker()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHEAT_CHARACTER_CHECKER_DLG);
	}
}
