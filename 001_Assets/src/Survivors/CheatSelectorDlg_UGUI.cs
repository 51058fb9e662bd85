/*
 * Builds a debug cheat menu. InitializeComponent loads the Cheats panel prefab and caches its
 * controls. SetComponent then clears the list container and fills it with clones of a button
 * template and a toggle template, each wired to one handler. Buttons open another cheat form
 * through FormsManager_UGUI, send a game packet or send a chat command, while toggles flip static
 * flags owned by Battle, Battle_Control_Dlg_UGUI and NmMainFrameWork. Two of those states are kept
 * in static fields here so their toggles come back checked when the menu is rebuilt; the others
 * are read back from their owners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CheatSelectorDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Controls component of the instantiated panel; it is null until InitializeComponent has run,
	/// so SetComponent depends on that call order.
	/// </summary>
	private CheatSelectorDlg_Controls m_control;
	/// <summary>
	/// Static so the ability-UI toggle state outlives this dialog instance; it mirrors the value
	/// written to Battle_Control_Dlg_UGUI.m_bTurnOffUI.
	/// </summary>
	private static bool m_UIOff;

	/// <summary>
	/// Static record of the last execution-override value this menu sent; only this class writes
	/// it, so it reflects what was sent and is not read back from the server.
	/// </summary>
	private static bool m_ExecutionsEnabled = false;

	/// <summary>
	/// Loads the panel from "Mobile/GUI/Cheats" on the MAIN form layer and keeps its
	/// CheatSelectorDlg_Controls component for SetComponent.
	/// </summary>
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Cheats", FormLayer_UGUI.MAIN);
		this.m_control = base.Panel.GetComponent<CheatSelectorDlg_Controls>();
	}

	public override void SetComponent()
	{
		// All labels in this menu are literal English strings rather than NrTextMgr lookups.
		this.m_control.m_txtHeader.text = "CHEATS";
		this.m_control.m_btnClose.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickClose));
		// Both templates stay in the container but inactive, so only the clones show; each clone
		// is activated explicitly after it is created.
		this.m_control.m_objButtonTemplate.SetActive(false);
		this.m_control.m_objToggleTemplate.SetActive(false);
		// Destroys every other child of the container, such as entries from an earlier
		// SetComponent call, so a rebuild does not duplicate entries. Unity defers Destroy to the
		// end of the frame, so removing children while enumerating the transform does not disturb
		// the loop.
		foreach (Transform item in this.m_control.m_objButtonTemplate.transform.parent)
		{
			Transform child = item;
			if (child.gameObject != this.m_control.m_objButtonTemplate && child.gameObject != this.m_control.m_objToggleTemplate)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		// Each entry follows the same steps: clone the template, reparent it to the template's
		// container, reset its scale, activate it, attach the handler and set the label on its
		// "btn_txt" child. SetParent appends the clone as the last sibling, so entries appear in
		// creation order.
		GameObject soldiersButton = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		soldiersButton.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		// SetParent keeps the world transform by default, which can leave the clone with a
		// compensating local scale; resetting it to one undoes that.
		soldiersButton.transform.localScale = new Vector3(1f, 1f, 1f);
		soldiersButton.SetActive(true);
		soldiersButton.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheat));
		soldiersButton.transform.Find("btn_txt").GetComponent<Text>().text = "SOLDIERS";
		GameObject shardsButton = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		shardsButton.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		shardsButton.transform.localScale = new Vector3(1f, 1f, 1f);
		shardsButton.SetActive(true);
		shardsButton.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatShard));
		shardsButton.transform.Find("btn_txt").GetComponent<Text>().text = "SOLDIER SHARDS";
		GameObject patchesButton = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		patchesButton.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		patchesButton.transform.localScale = new Vector3(1f, 1f, 1f);
		patchesButton.SetActive(true);
		patchesButton.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatPatch));
		patchesButton.transform.Find("btn_txt").GetComponent<Text>().text = "PATCHES";
		GameObject enhancementsButton = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		enhancementsButton.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		enhancementsButton.transform.localScale = new Vector3(1f, 1f, 1f);
		enhancementsButton.SetActive(true);
		enhancementsButton.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatEnhancement));
		enhancementsButton.transform.Find("btn_txt").GetComponent<Text>().text = "ENHANCEMENTS";
		GameObject missionsButton = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		missionsButton.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		missionsButton.transform.localScale = new Vector3(1f, 1f, 1f);
		missionsButton.SetActive(true);
		missionsButton.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatMission));
		missionsButton.transform.Find("btn_txt").GetComponent<Text>().text = "MISSIONS";
		GameObject mapsButton = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		mapsButton.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		mapsButton.transform.localScale = new Vector3(1f, 1f, 1f);
		mapsButton.SetActive(true);
		mapsButton.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatMap));
		mapsButton.transform.Find("btn_txt").GetComponent<Text>().text = "BATTLE MAPS";
		GameObject soldierEnhanceButton = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		soldierEnhanceButton.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		soldierEnhanceButton.transform.localScale = new Vector3(1f, 1f, 1f);
		soldierEnhanceButton.SetActive(true);
		soldierEnhanceButton.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatSoldierEnhance));
		soldierEnhanceButton.transform.Find("btn_txt").GetComponent<Text>().text = "SOLDIER ENHANCE";
		// Toggles are cloned from the toggle template and report their new state as a bool through
		// onValueChanged instead of onClick.
		GameObject executionsToggle = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objToggleTemplate);
		executionsToggle.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		executionsToggle.transform.localScale = new Vector3(1f, 1f, 1f);
		executionsToggle.SetActive(true);
		executionsToggle.transform.GetComponent<Toggle>().onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnClickExecutions));
		executionsToggle.transform.Find("btn_txt").GetComponent<Text>().text = "EXECUTIONS ON/OFF";
		// The listener is already attached, so setting isOn here invokes OnClickExecutions(true),
		// which sends the override packet again and rewrites the static flag with the same value.
		// A false flag leaves the template's default state.
		if (CheatSelectorDlg_UGUI.m_ExecutionsEnabled)
		{
			executionsToggle.transform.GetComponent<Toggle>().isOn = true;
		}
		GameObject platesToggle = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objToggleTemplate);
		platesToggle.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		platesToggle.transform.localScale = new Vector3(1f, 1f, 1f);
		platesToggle.SetActive(true);
		platesToggle.transform.GetComponent<Toggle>().onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnClickBattlePlates));
		platesToggle.transform.Find("btn_txt").GetComponent<Text>().text = "BATTLE PLATES ON/OFF";
		// The plates, FPS and download-list toggles take their initial state straight from the
		// static flag they control; setting isOn also calls their handler, which writes the same
		// value back.
		if (Battle.IsPlateOverride)
		{
			platesToggle.transform.GetComponent<Toggle>().isOn = true;
		}
		GameObject uiOffToggle = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objToggleTemplate);
		uiOffToggle.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		uiOffToggle.transform.localScale = new Vector3(1f, 1f, 1f);
		uiOffToggle.SetActive(true);
		uiOffToggle.transform.GetComponent<Toggle>().onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnClickUIOff));
		uiOffToggle.transform.Find("btn_txt").GetComponent<Text>().text = "ABILITY UI ON/OFF";
		// Restores the ability-UI toggle from this class's mirror flag rather than from
		// Battle_Control_Dlg_UGUI.
		if (CheatSelectorDlg_UGUI.m_UIOff)
		{
			uiOffToggle.transform.GetComponent<Toggle>().isOn = true;
		}
		// This entry sends a chat command instead of a packet; see OnClickCheatLevelUp.
		GameObject levelUpButton = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		levelUpButton.transform.SetParent(this.m_control.m_objButtonTemplate.transform.parent);
		levelUpButton.transform.localScale = new Vector3(1f, 1f, 1f);
		levelUpButton.SetActive(true);
		levelUpButton.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheatLevelUp));
		levelUpButton.transform.Find("btn_txt").GetComponent<Text>().text = "Level Up";
		GameObject fpsToggle = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objToggleTemplate);
		fpsToggle.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		fpsToggle.transform.localScale = new Vector3(1f, 1f, 1f);
		fpsToggle.SetActive(true);
		fpsToggle.transform.GetComponent<Toggle>().onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnClickFPS));
		fpsToggle.transform.Find("btn_txt").GetComponent<Text>().text = "FPS INDICATOR ON/OFF";
		if (NmMainFrameWork.showFPS)
		{
			fpsToggle.transform.GetComponent<Toggle>().isOn = true;
		}
		GameObject downloadListToggle = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objToggleTemplate);
		downloadListToggle.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		downloadListToggle.transform.localScale = new Vector3(1f, 1f, 1f);
		downloadListToggle.SetActive(true);
		downloadListToggle.transform.GetComponent<Toggle>().onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnClickShowDownloadList));
		downloadListToggle.transform.Find("btn_txt").GetComponent<Text>().text = "SHOW DOWNLOAD LIST ON/OFF";
		if (NmMainFrameWork.m_showFilesBeingDownloaded)
		{
			downloadListToggle.transform.GetComponent<Toggle>().isOn = true;
		}
		// The AI and character-checker entries are button clones but are parented to the toggle
		// template's container.
		GameObject defaultAIButton = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		defaultAIButton.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		defaultAIButton.transform.localScale = new Vector3(1f, 1f, 1f);
		defaultAIButton.SetActive(true);
		defaultAIButton.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickDefaultAI));
		defaultAIButton.transform.Find("btn_txt").GetComponent<Text>().text = "Default AI";
		GameObject aiSkill1Button = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		aiSkill1Button.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		aiSkill1Button.transform.localScale = new Vector3(1f, 1f, 1f);
		aiSkill1Button.SetActive(true);
		aiSkill1Button.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickForceAISkill1));
		aiSkill1Button.transform.Find("btn_txt").GetComponent<Text>().text = "Force AI Skill 1";
		GameObject aiSkill2Button = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		aiSkill2Button.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		aiSkill2Button.transform.localScale = new Vector3(1f, 1f, 1f);
		aiSkill2Button.SetActive(true);
		aiSkill2Button.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickForceAISkill2));
		aiSkill2Button.transform.Find("btn_txt").GetComponent<Text>().text = "Force AI Skill 2";
		GameObject characterCheckerButton = UnityEngine.Object.Instantiate<GameObject>(this.m_control.m_objButtonTemplate);
		characterCheckerButton.transform.SetParent(this.m_control.m_objToggleTemplate.transform.parent);
		characterCheckerButton.transform.localScale = new Vector3(1f, 1f, 1f);
		characterCheckerButton.SetActive(true);
		characterCheckerButton.transform.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCharacterChecker));
		characterCheckerButton.transform.Find("btn_txt").GetComponent<Text>().text = "Character Checker";
	}

	/// <summary>
	/// Closes this form through the Form_UGUI base.
	/// </summary>
	private void OnClickClose()
	{
		base.Close();
	}

	/// <summary>
	/// This and the next six handlers each only ask FormsManager_UGUI to load one cheat form by its
	/// G_ID_UGUI.
	/// </summary>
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

	/// <summary>
	/// Sends GS_EXECUTION_OVERRIDE_NFY with the toggle state encoded as one byte, 1 for on and 0
	/// for off. It then stores the state so a rebuilt menu shows it.
	/// </summary>
	private void OnClickExecutions(bool isOn)
	{
		PROTOCOL.GAME.GS_EXECUTION_OVERRIDE_NFY nfy = new PROTOCOL.GAME.GS_EXECUTION_OVERRIDE_NFY();
		nfy.i8ForceExecutions = (byte)(isOn ? 1 : 0);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_EXECUTION_OVERRIDE_NFY, nfy);
		CheatSelectorDlg_UGUI.m_ExecutionsEnabled = isOn;
	}

	/// <summary>
	/// Sends the literal command text, trailing space included, as a LOCAL chat message through
	/// ChatManager; no packet is built and no local state changes here.
	/// </summary>
	private void OnClickCheatLevelUp()
	{
		NrTSingleton<ChatManager>.Instance.SendMessage(CHAT_TYPE.LOCAL, "/lu 0 ");
	}

	/// <summary>
	/// Client-only: sets Battle's static plate override and sends nothing.
	/// </summary>
	private void OnClickBattlePlates(bool isOn)
	{
		Battle.IsPlateOverride = isOn;
	}

	/// <summary>
	/// Writes both the battle dialog's flag and this class's mirror so they stay equal; updating
	/// only one would show the wrong toggle state after the menu is rebuilt.
	/// </summary>
	private void OnClickUIOff(bool isOn)
	{
		Battle_Control_Dlg_UGUI.m_bTurnOffUI = isOn;
		CheatSelectorDlg_UGUI.m_UIOff = isOn;
	}

	/// <summary>
	/// Client-only, like OnClickShowDownloadList below: writes the NmMainFrameWork static that the
	/// toggle was initialised from.
	/// </summary>
	private void OnClickFPS(bool isOn)
	{
		NmMainFrameWork.showFPS = isOn;
	}

	private void OnClickShowDownloadList(bool isOn)
	{
		NmMainFrameWork.m_showFilesBeingDownloaded = isOn;
	}

	/// <summary>
	/// The three AI handlers differ only in the slot sent in GS_FORCE_AI_SKILL_NFY: 0 for the
	/// default-AI button, 1 and 2 for the forced-skill buttons. Nothing is stored locally, so no
	/// button shows which slot was last sent.
	/// </summary>
	private void OnClickDefaultAI()
	{
		PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY nfy = new PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY();
		nfy.i8SkillSlot = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_FORCE_AI_SKILL_NFY, nfy);
	}

	private void OnClickForceAISkill1()
	{
		PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY nfy = new PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY();
		nfy.i8SkillSlot = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_FORCE_AI_SKILL_NFY, nfy);
	}

	private void OnClickForceAISkill2()
	{
		PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY nfy = new PROTOCOL.GAME.GS_FORCE_AI_SKILL_NFY();
		nfy.i8SkillSlot = 2;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_FORCE_AI_SKILL_NFY, nfy);
	}

	/// <summary>
	/// Opens the character checker form in the same way as the other form-loading handlers.
	/// </summary>
	private void OnClickCharacterChecker()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHEAT_CHARACTER_CHECKER_DLG);
	}
}
