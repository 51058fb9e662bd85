/*
 * Holds references for a soldier enhancement info dialog: header, close button, portrait, name,
 * class, level, overall rating, per-stat rows, an ability block, four status objects, patch states
 * and an ability boost section. It has no logic of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SoldierEnhancementInfoDlg_Controls : MonoBehaviour
{
	public Text m_txtHeader;

	public Button m_btnClose;

	public Text m_txtSoliderBio;

	public GameObject m_objSoldier;

	public RawImage m_imgPortrait;

	public Color m_clrSoldierStarOff;

	public Text m_txtSoldierName;

	public Text m_txtSoldierClass;

	public Image m_imgSoldierClass;

	public Image m_imgSoldierRPS;

	public Text m_txtSoliderLevelLbl;

	public Text m_txtSoldierLevel;

	public Text m_txtOVRLbl;

	public Text m_txtOVRCurrent;

	public Text m_txtOVRNext;

	public Text m_txtStatBoostLbl;

	public Text m_txtHPCurrent;

	public Text m_txtATKCurrent;

	public Text m_txtSATKCurrent;

	public Text m_txtDEFCurrent;

	public Text m_txtSDEFCurrent;

	public Text m_txtCRITCurrent;

	/// <summary>
	/// HP, ATK, SATK, DEF, SDEF and CRIT each have a Current, Add and Next text field, forming one
	/// row per stat.
	/// </summary>
	public Text m_txtHPAdd;

	public Text m_txtATKAdd;

	public Text m_txtSATKAdd;

	public Text m_txtDEFAdd;

	public Text m_txtSDEFAdd;

	public Text m_txtCRITAdd;

	public Text m_txtHPNext;

	public Text m_txtATKNext;

	public Text m_txtSATKNext;

	public Text m_txtDEFNext;

	public Text m_txtSDEFNext;

	public Text m_txtCRITNext;

	public GameObject m_objAbility;

	public Text m_txtUnlockedAbility;

	public Text m_txtAbilityType;

	public Text m_txtAbilityName;

	public RawImage m_imgAbility;

	public Text m_txtStaminaLabel;

	public Text m_txtStaminaValue;

	public Text m_txtCooldownLabel;

	public Text m_txtCooldownValue;

	public Text m_txtAOE;

	public Image m_imgAOE;

	public Text m_txtAbilityDesc;

	public GameObject m_objStatus1;

	public GameObject m_objStatus2;

	public GameObject m_objStatus3;

	public GameObject m_objStatus4;

	public GameObject m_objPatch;

	public Text m_txtUnlockedPatch;

	public GameObject m_objPatchLocked;

	public GameObject m_objPatchUnlocked;

	public GameObject m_objEmpty;

	public Text m_txtPatchDesc;

	public Text m_txtAbilityBoostLbl;

	public GameObject m_objAbilityBoost;

	/// <summary>
	/// Start and Update are empty, so the component does no work at runtime. Unity serializes its
	/// public fields, so they can be assigned in the Inspector.
	/// </summary>
	private void Start()
	{
	}

	private void Update()
	{
	}
}
