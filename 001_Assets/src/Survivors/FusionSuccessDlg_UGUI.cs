using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Successful fusion dialog.
/// </summary>
public class FusionSuccessDlg_UGUI : Form_UGUI
{
	FusionSuccessDlg_Controls m_controls;
	Dictionary<int, GameObject> m_dicRecoveryMaterials = new Dictionary<int, GameObject>();
	
  /// <summary>
  /// Initialize the component
  /// This function must be overridden if inherited and
  /// will be called only once when form is being loaded.
  /// </summary>
  public override void InitializeComponent()
  {
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

    InstantiatePanel("Mobile/GUI/Survivors/Popup_Fusion", FormLayer_UGUI.MAIN);
		m_controls = Panel.GetComponent<FusionSuccessDlg_Controls>();
  }
  
  /// <summary>
  /// Set the component
  /// This function must be overridden if inherited and
  /// will be called every time InitControl_UGUI.function is called.
  /// </summary>
  public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener(OnClickClose);
		m_controls.m_btnOkay.onClick.AddListener(OnClickClose);
		
		// Keys are the recovery-material uniques passed to SetRecoveryMaterials; each maps to one
		// tier's tank object.
		m_dicRecoveryMaterials.Add(9000, m_controls.m_goFusionSerumTankTier1);
		m_dicRecoveryMaterials.Add(9001, m_controls.m_goFusionSerumTankTier2);
		m_dicRecoveryMaterials.Add(9002, m_controls.m_goFusionSerumTankTier3);
		m_dicRecoveryMaterials.Add(9003, m_controls.m_goFusionSerumTankTier4);
		m_dicRecoveryMaterials.Add(9004, m_controls.m_goFusionSerumTankTier5);
	}

	private void OnClickClose()
	{
		ManageCharactersDlg_UGUI form_ = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;

		Close();
	}

	/// <summary>
	/// Set recovery material information.
	/// </summary>
	/// <param name="i64RecoveryUnique">I64 recovery unique.</param>
	/// <param name="i64RecoveryNum">I64 recovery number.</param>
	public void SetRecoveryMaterials(long[] i64RecoveryUnique, long[] i64RecoveryNum)
	{
		// Every tank is hidden first, so tiers missing from the arrays stay hidden when the dialog
		// is reused.
		foreach (KeyValuePair<int, GameObject> pair in m_dicRecoveryMaterials)
		{
			pair.Value.SetActive(false);
		}

		for (int i = 0; i < i64RecoveryUnique.Length; ++i)
		{
			long unique = i64RecoveryUnique[i];

			GameObject goRecoveryMaterial;
			// Non-positive uniques and uniques without a mapped tank are skipped; the long is
			// narrowed to int for the lookup.
			if (unique > 0 && m_dicRecoveryMaterials.TryGetValue((int)unique, out goRecoveryMaterial))
			{
				goRecoveryMaterial.SetActive(true);

				// i64RecoveryNum is read at the same index, so it must be at least as long as
				// i64RecoveryUnique.
				goRecoveryMaterial.transform.FindChild("amount_txt").GetComponent<Text>().text = TextHelper.Display(i64RecoveryNum[i]);
			}
		}
	}
}
