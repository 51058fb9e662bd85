/*
 * Shows a popup of currency gains and counts each amount up from its old value to its new one. The
 * manager calls AddInterpolation for each queued gain and then FinishSetup, which locks the
 * dialog, shows only the currencies present and binds each to its text. An animation event calls
 * BeginInterpolation to start a 0.3 second countdown, which Update turns into interpolated
 * numbers. Update closes the form once the wallet_added state has played through.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CurrencyAddedDlg_UGUI : Form_UGUI {

	/// <summary>
	/// textObj stays null until FinishSetup binds it, and Update skips entries without one.
	/// </summary>
	private class CurrencyAdd
	{
		
		public Text textObj;

		public int prevValue = -1;
		public int nextValue = -1;

		public CurrencyAdd(int prev, int next)
		{
			prevValue = prev;
			nextValue = next;
		}
	}

	#region Constants
	/** Interpolation between current and previous is done over this time. */
	private const float m_totalInterpTime = 0.3f;

	private static readonly int m_animationStateName = Animator.StringToHash("wallet_added");
	#endregion

	#region Fields
	private CurrencyAddedDlg_Controls m_controls;
	
	/// <summary>
	/// Zero means the count-up is idle or finished; this is also its value before
	/// BeginInterpolation first runs.
	/// </summary>
	private float m_remainingInterpTime;
	private bool m_locked;
	private CurrencyAddedDlgManager.CurrencyAddType m_addType;
	private Dictionary<int, CurrencyAdd> m_toInterpolate = new Dictionary<int, CurrencyAdd>();
	#endregion

	#region Properties
	public CurrencyAddedDlgManager.CurrencyAddType AddType
	{
		get { return m_addType; }
		set { m_addType = value; }
	}
	#endregion


    #region - Framework -
    public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Shop/Currency_added", FormLayer_UGUI.SYSTEMMESSAGE); 
		m_controls = Panel.GetComponent<CurrencyAddedDlg_Controls>();
		m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600218");
	}

	public override void Update()
	{
		base.Update();
		if(null!=m_controls.m_dlgAnimator)
		{
			AnimatorStateInfo stateInfo = m_controls.m_dlgAnimator.GetCurrentAnimatorStateInfo(0);
			// Close once the wallet_added state has reached the end of its clip (normalizedTime 1
			// or more) with no transition running; the return skips the count-up for this frame.
			if(m_animationStateName==stateInfo.shortNameHash && 1.0f<=stateInfo.normalizedTime && !m_controls.m_dlgAnimator.IsInTransition(0))
			{
				// animate out를 강제로 꺼줘야지 다른 ui에 영향을 주지 않는다.
				m_animateOut=false;
				m_controls.m_dlgAnimator.StopPlayback();

				NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(WindowID);
				return;
			}
		}
		if (0f < m_remainingInterpTime)
		{
			m_remainingInterpTime -= Time.deltaTime;
			if (0f > m_remainingInterpTime)
			{
				m_remainingInterpTime = 0f;
			}
			
			// Clamping to zero gives the last frame a factor of exactly 1, so the final text
			// equals nextValue. Example: prev 100, next 400 and 0.15 s left give a factor of 0.5
			// and show 250.
			float lerpFactor = 1.0f - (m_remainingInterpTime / m_totalInterpTime);
			foreach (KeyValuePair<int, CurrencyAdd> interpolation in m_toInterpolate)
			{
				CurrencyAdd currencyAdd = interpolation.Value;
				
				if (null == currencyAdd.textObj)
				{
					continue;
				}
				
				float curValue = currencyAdd.prevValue + (lerpFactor * (currencyAdd.nextValue - currencyAdd.prevValue));
				currencyAdd.textObj.text = TextHelper.Display((long)System.Math.Round(curValue)).ToString();
			}
		}
	}

	public void FinishSetup()
	{
		m_locked = true;
		
		foreach (int itemUnique in CurrencyAddedDlg_Controls.s_supportedItems)
		{
			GameObject goCurrency = m_controls.GetItemGameObject(itemUnique);
			if (null == goCurrency)
			{
				// Could add new prefabs/controls to group the currency types.
				continue;
			}

			bool show = m_toInterpolate.ContainsKey(itemUnique);
			goCurrency.SetActive(show);
			if (!show)
			{
				continue;
			}

			CurrencyAdd currencyAdd = m_toInterpolate[itemUnique];
			if (itemUnique == CurrencyHUD_UGUI.ITEM_UNIQUE_PVE_ENERGY
			    || itemUnique == CurrencyHUD_UGUI.ITEM_UNIQUE_PVP_ENERGY)
			{
				Transform trEnergyMax = goCurrency.transform.FindChild("energy/max_txt");
				if (null != trEnergyMax)
				{
					Text textCurEnergyMax = trEnergyMax.gameObject.GetComponent<Text>();
					if (null != textCurEnergyMax)
					{
						long curEnergyMax = 0;
						NrMyCharInfo myInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
						if (itemUnique == CurrencyHUD_UGUI.ITEM_UNIQUE_PVE_ENERGY)
						{
							curEnergyMax = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", myInfo.GetLevel());
						}
						else if (itemUnique == CurrencyHUD_UGUI.ITEM_UNIQUE_PVP_ENERGY)
						{
							curEnergyMax = NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy("PLAYER", myInfo.GetLevel());
						}
						// With a maximum of 0, the energy entry is hidden and left unbound, so it
						// is not animated.
						if (curEnergyMax == 0)
						{
							goCurrency.SetActive(false);
							continue;
						}
						
						textCurEnergyMax.text = "/" + TextHelper.Display(curEnergyMax);
					}
				}
				
				Transform trEnergyAmount = goCurrency.transform.FindChild("energy/amount_txt");
				if (null != trEnergyAmount)
				{
					currencyAdd.textObj = trEnergyAmount.gameObject.GetComponent<Text>();
				}
			}
			else
			{
				// Non-energy entries use the first Text found in their children.
				currencyAdd.textObj = goCurrency.GetComponentInChildren<Text>();
			}
			
			if (null != currencyAdd.textObj)
			{
				currencyAdd.textObj.text = (currencyAdd.prevValue).ToString();
			}
		}
	}

	/** \description Animator에서 호출 */
	public void BeginInterpolation()
	{
		m_remainingInterpTime = m_totalInterpTime;
	}
	#endregion

	public bool CanAddInterpolation(int uniqueId, CurrencyAddedDlgManager.CurrencyAddType addType)
	{
		// Before FinishSetup, anything is accepted. Once locked, only an item already shown, of
		// the same add type, while no count-up is running, can still be updated.
		return !m_locked || 
			((m_toInterpolate.ContainsKey(uniqueId)) && m_remainingInterpTime == 0 && addType == m_addType);
	}

	/// <summary>
	/// Only the first call for an ID sets prevValue, and later calls replace nextValue, so 100→150
	/// followed by 150→200 animates 100→200. A change made after the count-up has ended shows only
	/// once BeginInterpolation restarts it.
	/// </summary>
	public void AddInterpolation(int uniqueId, int prevValue, int nextValue)
	{
		if (!m_toInterpolate.ContainsKey(uniqueId))
		{
			m_toInterpolate.Add(uniqueId, new CurrencyAdd(prevValue, nextValue));
		}
		else
		{
			m_toInterpolate[uniqueId].nextValue = nextValue;
		}
	}
}
