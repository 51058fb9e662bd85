/*
 * Keeps one screen's energy widgets in step with the player's PVE energy. SetComponent wires the
 * energy button and hides the recharge slider. UpdateEnergy then writes the count, the cap, the
 * text colour and the slider on each refresh. GetFullEnergyRechargeTime works out the seconds left
 * until energy is full from the character info and the common constants. Clicking the button opens
 * the low-currency mini shop.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class EnergyDlg_ControlData
{
	public GameObject m_objEnergy;
	public Text m_txtEnergy;
	public Text m_txtEnergyCap;
	public Slider m_sldEnergy;
	public Button m_btnEnergy;

	public Color m_clrEnergyNormal = new Color(0.855f, 0.855f, 0.855f);
	public Color m_clrEnergySpecial = new Color(1f, 0.596f, 0);
	public Color m_clrEnergyEmpty = new Color(0.47f, 0.47f, 0.47f);

	public void SetComponent(bool enableOnClickHandler = true)
	{
		if (enableOnClickHandler && null != m_btnEnergy)
		{
			m_btnEnergy.onClick.AddListener(this.OnClickEnergy);
		}
		if (null != m_sldEnergy)
		{
			// The slider starts hidden. Only an UpdateEnergy call with enableSlider set shows it
			// again.
			m_sldEnergy.gameObject.SetActive(false);
		}
	}

	protected float GetFullEnergyRechargeTime()
	{
		NrMyCharInfo chrInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

		COMMON_CONSTANT_Manager commonConstInstance = COMMON_CONSTANT_Manager.GetInstance();
		
		long maxEnergy = chrInfo.m_nMaxPVEEnergy;
		// A zero cap in the character info falls back to the configured maximum. The fallback is
		// skipped if the constants manager is missing.
		if (0 == maxEnergy && null != commonConstInstance)
		{
			maxEnergy = commonConstInstance.GetValue(GAME.eCOMMON_CONSTANT.FLD_MAX_PVE_ENERGY);
		}
		
		long curEnergy = chrInfo.GetPVEEnergy();
		if (curEnergy < maxEnergy)
		{
			float timePerEnergy = 600.0f;

			if (null != commonConstInstance)
			{
				timePerEnergy = commonConstInstance.GetValue(GAME.eCOMMON_CONSTANT.RECHARGE_PVE_MINUTES) * 60.0f;
			}
			// The unit now recharging is counted by m_fCurrentPVERechargeTime, so only the
			// remaining units each take a full period. Example: max 20, current 17, 10 minutes
			// (600 s) per unit and 250 s left on the current unit gives 600 * 2 + 250 = 1450 s.
			float recoveryTimeForFullEnergy = timePerEnergy * (maxEnergy - curEnergy - 1) + chrInfo.m_fCurrentPVERechargeTime;
			return recoveryTimeForFullEnergy;
		}
		else
		{
			// -1 means energy is already at or above the cap.
			return -1.0f;
		}
	}

	public void UpdateEnergy(long energy, long maxEnergy, float percentRecharge, bool enableSlider = false)
	{
		m_txtEnergy.text = TextHelper.Display(energy);
		m_txtEnergyCap.text = '/' + TextHelper.Display(maxEnergy);
		if (0 == maxEnergy)
		{
			m_sldEnergy.value = 0.0f;
			m_txtEnergy.color = m_clrEnergyNormal;
		}
		else
		{
			NrMyCharInfo chrInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			// The 0 to 1 recharge fraction is scaled by 100 for the slider, so 0.25 gives 25.
			m_sldEnergy.value = percentRecharge * 100.0f;
			
			if (0 == energy)
			{
				m_txtEnergy.color = m_clrEnergyEmpty;
			}
			else if (maxEnergy < energy)
			{
				// Energy above the cap, for example 25 of 20, uses the special colour.
				m_txtEnergy.color = m_clrEnergySpecial;
			}
			else
			{
				m_txtEnergy.color = m_clrEnergyNormal;
			}

			// When enableSlider is false the slider's visibility is left as it was.
			if (enableSlider)
			{
				if (energy >= maxEnergy)
				{
					m_sldEnergy.gameObject.SetActive(false);
				}
				else
				{
					m_sldEnergy.gameObject.SetActive(true);
				}
			}
		}

		// Hot fix for pop-up not showing when battle hq is opened.
		Shop_LowCurrency_UGUI dlg = (Shop_LowCurrency_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG);
		// The dialog is refreshed only when it is open and has a quest shown.
		if(null != dlg && null != dlg.m_openedQuest)
			dlg.m_openedQuest.RenderQuestState();
	}

	// button action : minishop dlg
	protected virtual void OnClickEnergy()
	{
		Shop_LowCurrency_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
		dlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 1337973, 0L, 0L);
	}

}
