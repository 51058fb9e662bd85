using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references filled in by Soldier_Tooltip_Dlg_UGUI.SetBattleChar. The lengths of the arrays
/// cap how many stars, buffs and patches can show.
/// </summary>
public class Soldier_Tooltip_Dlg_Controls : MonoBehaviour 
{

	public GameObject m_profile;
	public GameObject m_overlay;
	public GameObject m_classObject;
	public GameObject[] m_starRank;
	
	public Text m_txtCharacter;
	public Text m_txtCurrentLevel;
	public Text m_txtCharacterClass;

	public Image m_imgRPSType;

	public DalvovioButton m_btnClose;

	public GameObject[] m_buffObjects; // 2개짜리

	public Image m_imgAlly; // 아군인지 적군인지 표시 (Sprite를 바꿔끼자)

	// 패시브
	public GameObject m_goPassive; // 해당 스킬을 가진 주인공인 경우에만 활성화
	public Text m_txtPassiveName;
	public Text m_txtPassiveDesc;
	
	// 강화
	public GameObject m_goPatch;
	/// <summary>
	/// Only the first three entries are read. Each needs a DalvovioButton and a "patch_img" child.
	/// </summary>
	public GameObject[] m_goPatches; // DalvovioButton.
	public Text m_txtNoStatus;

	public Color m_clrSoldierStarOff;

	void Start()
	{
	}

	void Update()
	{
	}
}
