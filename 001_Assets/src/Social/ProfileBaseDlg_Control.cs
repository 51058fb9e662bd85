/*
 * Fills a player-profile panel from a GS_CHAR_PROFILE_ACK packet. The widgets are public fields
 * bound in the Unity inspector. SetComponentCommon sets the fixed captions, and SetupCommon copies
 * the packet's values into the text, clan and portrait widgets. Subclasses extend
 * SetComponentCommon and reuse SetupCommon, so the caption step and the data step can run
 * separately. The data step can also run again for another profile.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProfileBaseDlg_Control : MonoBehaviour
{
	public Text m_txtHeader;

	public Button m_btnClose;

	public MSDlg_Soldier_Portrait_Control m_portSoldier;

	public Text m_txtName;

	public Text m_txtCode;

	public Text m_txtLevel;

	public GameObject m_objClan;

	public GameObject m_objNoClan;

	public Text m_lblClan;

	public Text m_txtClan;

	public Text m_txtClanRank;

	public Image m_imgClanBackground;

	public Image m_imgClanSigil;

	public Text m_lblDistrict;

	public Text m_txtDistrictName;

	public Text m_txtDistrictLevel;

	public Text m_lblLeaderboards;

	public Text m_lblRaidRep;

	public Text m_txtRaidRepValue;

	public Text m_lblGangPower;

	public Text m_txtGangPowerValue;

	public Text m_lblDefenseSquad;

	public Text m_txtDefenseSquadPower;

	public Text m_txtRPS;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Hides the code text and fills the static section labels from NrTextMgr interface keys;
	/// overrides call this first and then add their own labels.
	/// </summary>
	public virtual void SetComponentCommon()
	{
		this.m_txtCode.gameObject.SetActive(false);
		this.m_lblClan.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196058");
		this.m_lblDistrict.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196059");
		this.m_lblLeaderboards.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196060");
		this.m_lblRaidRep.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196061");
		this.m_lblGangPower.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196062");
		this.m_lblDefenseSquad.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196063");
	}

	public void SetupCommon(PROTOCOL.GAME.GS_CHAR_PROFILE_ACK ack)
	{
		// The packet's name fields are fixed-length char arrays padded with NUL; TrimEnd with a
		// one-element default char array strips only trailing '\0' characters, so "Bob\0\0\0"
		// becomes "Bob".
		string charName = new string(ack.szCharName).TrimEnd(new char[1]);
		string clanName = new string(ack.szClanName).TrimEnd(new char[1]);
		string territoryName = new string(ack.szTerritoryName).TrimEnd(new char[1]);
		this.m_txtName.text = charName;
		this.m_txtLevel.text = ack.i16CharLevel.ToString();
		this.m_txtRaidRepValue.text = ack.i32ELO.ToString();
		this.m_txtGangPowerValue.text = ack.i32GangPower.ToString();
		this.m_txtDefenseSquadPower.text = ack.i32DefensePower.ToString();
		this.m_txtRPS.text = TextHelper.GetTextFromRPS((GAME.eCharRPSType)ack.i32DefenseRPS);
		this.m_txtDistrictName.text = territoryName;
		int territoryLevel = (int)ack.i32TerritoryLevel;
		// The shown range runs from level to level+4, so 10 gives "10-14"; level 0 instead ends at
		// TERRITORY_LEVEL_RANGE_STEP minus one, taken from the shared constants table.
		int maxLevel = (territoryLevel == 0) ? (COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.TERRITORY_LEVEL_RANGE_STEP) - 1) : (territoryLevel + 4);
		this.m_txtDistrictLevel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99011") + string.Format(" {0}-{1}", territoryLevel, maxLevel);
		// A guild ID of zero or below means no clan: the clan block is hidden and the no-clan
		// block is shown instead.
		if (ack.i64GuildID > 0L)
		{
			this.m_objClan.SetActive(true);
			this.m_objNoClan.SetActive(false);
			this.m_txtClan.text = clanName;
			this.m_txtClanRank.text = NrTSingleton<NewGuildManager>.Instance.GetRankText((GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK)ack.i16ClanRank);
			// An out-of-range index is skipped, leaving the image's current color; the sigil
			// sprite and sigil color below behave the same way.
			if ((int)ack.ui8GuildBackgroundPrimaryColorID < GAME.CommonDefine.GUI_COLOR_CLAN_BACKGROUND.Length)
			{
				this.m_imgClanBackground.color = GAME.CommonDefine.GUI_COLOR_CLAN_BACKGROUND[(int)ack.ui8GuildBackgroundPrimaryColorID];
			}
			// Only decal IDs 1 to 10 map to sprite names, so 3 gives "SoC_clanicon_3" in the 2048
			// art atlas.
			if (ack.ui8GuildDecalID >= 1 && ack.ui8GuildDecalID <= 10)
			{
				string name = string.Format("SoC_clanicon_{0}", ack.ui8GuildDecalID.ToString());
				this.m_imgClanSigil.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(name, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
			}
			if ((int)ack.ui8GuildDecalColorID < GAME.CommonDefine.GUI_COLOR_CLAN_SIGIL.Length)
			{
				this.m_imgClanSigil.color = GAME.CommonDefine.GUI_COLOR_CLAN_SIGIL[(int)ack.ui8GuildDecalColorID];
			}
		}
		else
		{
			this.m_objClan.SetActive(false);
			this.m_objNoClan.SetActive(true);
		}
		// The captain is looked up by the packet's captain ID in the soldier list of the local
		// USER character, and the portrait is built from that result.
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(CharType.USER);
		NkSoldierInfo captainInfo = charPersonInfo.GetSoldierInfoFromSolID(ack.i64CaptainSolID);
		this.m_portSoldier.Setup(captainInfo);
	}
}
