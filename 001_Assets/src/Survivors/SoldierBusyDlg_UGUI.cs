/*
 * Shows a popup about a soldier who already sits in one or more squads, and lets the player remove
 * that soldier from every squad. InitializeComponent loads the panel and fetches its controls, so
 * it must run before SetComponent or SetInfo, which read those controls. SetComponent fills static
 * localized text and wires Cancel and Close to close the popup. SetInfo draws the soldier's name,
 * RPS and class icons, rank stars, level, portrait and squad indicators, then binds OK to the
 * removal. The removal runs through a fresh SquadManager and reports success to the stored
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityForms;

public class SoldierBusyDlg_UGUI : Form_UGUI
{
	public delegate void OnClickOKCallback(bool bRemoveSuccess);

	/// <summary>
	/// Null until InitializeComponent pulls it from the instantiated panel.
	/// </summary>
	private SoldierBusyDlg_Controls m_controls;
	private QuestSystem.Quest m_quest;
	/// <summary>
	/// The OK lambda reads this field at click time, so a later SetInfo call replaces the callback
	/// for the current binding.
	/// </summary>
	private OnClickOKCallback m_onClickOKCallback;

	public SoldierBusyDlg_UGUI()
    {

    }

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Survivors/Soldier_Busy_Popup", FormLayer_UGUI.MAIN);
		this.ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		m_controls = this.Panel.GetComponent<SoldierBusyDlg_Controls>();
	}

	public override void SetComponent()
	{
		m_controls.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33270");
		m_controls.m_lblSoldierInSquads.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33271");
		m_controls.m_lblRemovedAutomatically.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33272");
		m_controls.m_lblAreYouSure.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33273");
		m_controls.m_btnOK.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33274");
		m_controls.m_btnCancel.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33275");

		// Cancel and Close only close the popup, while OK is bound in SetInfo because it needs the
		// soldier's ID.
		m_controls.m_btnCancel.onClick.AddListener(Close);
		m_controls.m_btnClose.onClick.AddListener(Close);
	}

	/// <summary>
	/// Returns true only when the raid-defense squad is not empty after removal and Save has been
	/// called. Otherwise it posts an important system message and returns false without calling
	/// Save.
	/// </summary>
	private bool RemoveSurvivorFromAllSquads(long solID)
	{
		SquadManager squadManager = new SquadManager();
		squadManager.SetCheckValidDefenseSquad(false);
		squadManager.Init();
		// Each RemoveSurvivorBySolID call comes after a SetSelectedSquadType, so the same ID is
		// removed three times, once per squad type: campaign, raid attack, raid defense.
		squadManager.SetSelectedSquadType(GAME.eSQUAD_TYPE.CAMPAIGN);
		squadManager.RemoveSurvivorBySolID(solID);
		squadManager.SetSelectedSquadType(GAME.eSQUAD_TYPE.RAID_ATTACK); ;
		squadManager.RemoveSurvivorBySolID(solID);
		squadManager.SetSelectedSquadType(GAME.eSQUAD_TYPE.RAID_DEFENSE); ;
		squadManager.RemoveSurvivorBySolID(solID);

		// This check follows all three removals. If the soldier was the only raid defender, the
		// whole set of changes goes unsaved.
		if (squadManager.IsSquadEmpty(GAME.eSQUAD_TYPE.RAID_DEFENSE ))
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5750"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MSG);
			return false;
		}
		squadManager.Save();

		return true;
	}

	public void SetInfo(NkSoldierInfo survivorInfo,OnClickOKCallback onClickOK)
	{
		GameObject soldierObject = m_controls.m_goSoldier;
		Text characterNameText = soldierObject.transform.FindChild("character_txt").GetComponent<Text>();
		characterNameText.text = survivorInfo.GetName().ToUpper();

		// rps
		GAME.eCharRPSType rps = survivorInfo.GetRPS();
		soldierObject.transform.FindChild("rps_img").GetComponent<Image>().sprite = SpriteSheetCommon.GetRPSSprite(rps);

		// class
		string classCode = survivorInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
		soldierObject.transform.FindChild("class_img").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classCode);

		// rank color
		Color rankOnColor = SpriteSheetCommon.GetClassColor(classCode);

		// rank star
		byte rank = survivorInfo.GetRank();

		// Rank n tints star_1 to star_n in the class color and the rest in the off color, so rank
		// 3 gives three lit stars and two off. Any rank outside 1 to 5, including 0, matches no
		// case, and the stars keep their earlier colors.
		switch (rank)
		{
			case 1:
				soldierObject.transform.FindChild("Rank/star_1").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
				soldierObject.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
				soldierObject.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
				soldierObject.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
				break;
			case 2:
				soldierObject.transform.FindChild("Rank/star_1").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_2").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
				soldierObject.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
				soldierObject.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
				break;
			case 3:
				soldierObject.transform.FindChild("Rank/star_1").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_2").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_3").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
				soldierObject.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
				break;
			case 4:
				soldierObject.transform.FindChild("Rank/star_1").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_2").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_3").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_4").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
				break;
			case 5:
				soldierObject.transform.FindChild("Rank/star_1").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_2").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_3").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_4").GetComponent<Image>().color = rankOnColor;
				soldierObject.transform.FindChild("Rank/star_5").GetComponent<Image>().color = rankOnColor;
				break;
		}

		m_controls.m_txtSoldierLevel.text = TextHelper.Display(survivorInfo.GetLevel());

		ItemTexture_UGUI it = soldierObject.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();
		// The profile component is reused if present and added only when missing, so repeated
		// SetInfo calls don't stack components.
		if (it == null)
		{
			it = soldierObject.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();

		}
		it.SetSolImageTexture(UnityForms.eCharImageType.SMALL, survivorInfo.GetCharKind(), (int)survivorInfo.GetRank(), false, null);

		// Campaign membership comes from the position type, while raid membership comes from the
		// squad-index subdata.
		m_controls.m_imgCampaignSquad.color = IsInCampaignSquad(survivorInfo) ? m_controls.m_clrSquadOn : m_controls.m_clrSquadOff;
		m_controls.m_imgRaidAttackSquad.color = IsInRaidAttackSquad(survivorInfo) ? m_controls.m_clrSquadOn : m_controls.m_clrSquadOff;
		m_controls.m_imgRaidDefenseSquad.color = IsInRaidDefenseSquad(survivorInfo) ? m_controls.m_clrSquadOn : m_controls.m_clrSquadOff;

		m_onClickOKCallback = onClickOK;

		// Clearing the listeners first stops reused dialogs from piling up handlers, which would
		// otherwise run the removal once per earlier SetInfo call.
		m_controls.m_btnOK.onClick.RemoveAllListeners();

		m_controls.m_btnOK.onClick.AddListener( () => {
			var bSuccess = RemoveSurvivorFromAllSquads(survivorInfo.GetSolID());

			// The popup closes before the callback runs, and the callback receives false when
			// removal was refused because of the defense-squad check.
			Close();

			if( m_onClickOKCallback != null )
			{
				m_onClickOKCallback(bSuccess);
			}
		});

	}

	private bool IsInCampaignSquad(NkSoldierInfo solInfo)
	{
		if (solInfo.GetSolPosType() == (int)GAME.eSOLDIER_POSTYPE.SOLDIER_POSTYPE_SQUAD)
			return true;

		return false;
	}

	private bool IsInRaidAttackSquad(NkSoldierInfo solInfo)
	{
		// Only indices above zero count as membership, so 0 or a negative value means the soldier
		// is not in the raid-attack squad.
		if (solInfo.GetSolSubData(GAME.eSOL_SUBDATA.RAID_ATKSQUAD_INDEX) > 0)
			return true;

		return false;
	}

	private bool IsInRaidDefenseSquad(NkSoldierInfo solInfo)
	{
		// Same rule as the attack check, applied to the raid-defense squad index.
		if (solInfo.GetSolSubData(GAME.eSOL_SUBDATA.RAID_DEFSQUAD_INDEX) > 0)
			return true;

		return false;
	}
}
