using UnityEngine;
using UnityEngine.UI;

// Controls of the generic tooltip (Mobile/GUI/Tooltip) and of the OVR tooltip (Mobile/GUI/Survivors/OVR_Tooltip).
public class TooltipDlg_Controls : MonoBehaviour
{
	public GameObject m_contents;
	public Text m_txtHeader1;
	public Text m_txtHeader2;
	public Text m_txtBody;
	public GameObject m_icon;
	public GameObject m_stats;
	public GameObject m_arrow;
	public GameObject m_divider;

	public Text m_attack;
	public Text m_defense;
	public Text m_hp;
	public Text m_specialAttack;
	public Text m_specialDefense;
	public Text m_crit;
}
