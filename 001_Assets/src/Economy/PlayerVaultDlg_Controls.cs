/*
 * Holds the inspector-assigned references for a vault screen: per-resource toggles, amount texts,
 * fill sliders, icons and at-capacity markers, plus detail labels and the upgrade and report
 * buttons. It has no logic of its own, since its Start and Update are empty, so all reading and
 * writing of these fields happens in other code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnitySlots;

public class PlayerVaultDlg_Controls : MonoBehaviour {
	
	public Button                       m_btnClose;
	/// <summary>
	/// The enabled and disabled upgrade buttons are separate objects, each with its own label
	/// further down.
	/// </summary>
	public Button                       m_btnUpgradeVault;
	public Button						m_btnUpgradeVaultDisabled;
	public Button						m_btnResourceReport;

	/// <summary>
	/// Each of the next five groups lists the same six resources in the same order: cash, ammo,
	/// armor, meds, explosives, rads. There is one member per resource.
	/// </summary>
	public Toggle						m_tglCash;
	public Toggle						m_tglAmmo;
	public Toggle						m_tglArmor;
	public Toggle						m_tglMeds;
	public Toggle						m_tglExplosives;
	public Toggle						m_tglRads;

	public Text							m_txtCash;
	public Text							m_txtAmmo;
	public Text							m_txtArmor;
	public Text							m_txtMeds;
	public Text							m_txtExplosives;
	public Text							m_txtRads;

	public Slider						m_sldCash;
	public Slider						m_sldAmmo;
	public Slider						m_sldArmor;
	public Slider						m_sldMeds;
	public Slider						m_sldExplosives;
	public Slider						m_sldRads;

	public Image						m_imgCash;
	public Image						m_imgAmmo;
	public Image						m_imgArmor;
	public Image						m_imgMeds;
	public Image						m_imgExplosives;
	public Image						m_imgRads;

	public GameObject					m_goCashAtCapacity;
	public GameObject					m_goAmmoAtCapacity;
	public GameObject					m_goArmorAtCapacity;
	public GameObject					m_goMedsAtCapacity;
	public GameObject					m_goExplosivesAtCapacity;
	public GameObject					m_goRadsAtCapacity;

	/// <summary>
	/// Static labels named m_lbl come first. They are followed by fields for one resource's
	/// details: icon, name, description, full notice, owned and max amounts, nodes owned and
	/// collection rate.
	/// </summary>
	public Text							m_txtHeader;
	public Text							m_lblResourceDetails;
	public Text							m_lblVaultLevel;
	public Text							m_lblVaultLevelAtMax;
	public Text							m_lblResourceOwned;
	public Text							m_lblResourceMax;
	public Text							m_lblNodeCollection;
	public Text							m_lblNodesOwned;
	public Text							m_lblCollectionRate;
	public Text							m_lblUpgradeVault;
	public Text							m_lblUpgradeVaultDisabled;
	public Text							m_lblResourceReport;
	public Text							m_lblCash;
	public Text							m_lblAmmo;
	public Text							m_lblArmor;
	public Text							m_lblMeds;
	public Text							m_lblExplosives;
	public Text							m_lblRads;
	public Text							m_txtLevel;
	public Image						m_imgResourceIcon;
	public Text							m_txtResourceName;
	public Text							m_txtResourceDescription;
	public Text							m_txtResourceFull;
	public Text							m_txtResourceOwned;
	public Slider						m_sldResourceOwned;
	public Text							m_txtResourceMax;
	public Text							m_txtNodesOwned;
	public Text							m_txtCollectionRate;
	public GameObject					m_goNodeCollectionParent;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
