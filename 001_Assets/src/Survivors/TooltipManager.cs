/*
 * Singleton that keeps at most one tooltip form open out of five kinds. Each Display method first
 * closes whatever is open, then loads its form through FormsManager_UGUI and fills it.
 * SetTooltipPos stores an anchor and marks the placement dirty. Each Update then tries to place
 * the open form: it offsets the form from the anchor by half the form's measured size and keeps it
 * inside the first UI camera's screen. Update also runs a one-shot callback a quarter second after
 * SetCallback.
 */
using UnityEngine;
using System.Collections.Generic;
using GAME;

public class TooltipManager : NrTSingleton<TooltipManager>
{
    #region Vars
    /// <summary>
    /// Of these five form references, each Display method sets exactly one after CloseTooltip has
    /// cleared them all, so at most one is non-null at a time.
    /// </summary>
    private TooltipDlg_UGUI m_tooltip = null;
    /// <summary>
    /// Anchor point and anchored object's size given to SetTooltipPos. They survive CloseTooltip
    /// and are used by the next placement.
    /// </summary>
    private Vector3 m_position = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector2 m_halfDimensions = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// True from SetTooltipPos until UpdateTooltipPosition succeeds in placing a form.
    /// </summary>
    private bool m_dirty = false;
    private bool m_bDynamicPositioning = false;
    private eTOOLTIP_OFFSET m_offsetDirection = eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP;

    private TooltipOVRDlg_UGUI m_ovrTooltip = null;
    private TooltipRPSDlg_UGUI m_rpsTooltip = null;
    private TooltipSquadDlg_UGUI m_squadTooltip = null;
    private AbundantResourcesTooltipDlg_UGUI m_stealableResourcesTooltip = null;

    private DalvovioToggle.PointerCallback    m_pointerCallback = null;
    private float m_pointerDownStartTime;
    #endregion

    #region ICSingleton
    private TooltipManager(){ }
    #endregion

    /// <summary>
    /// Starts a real-time countdown, which is not affected by Time.timeScale. Update fires the
    /// callback once after 0.25 seconds. Every Display method calls CloseTooltip, which clears the
    /// callback, so this must be called after the Display call. Closing within the delay cancels
    /// it.
    /// </summary>
    public void SetCallback(DalvovioToggle.PointerCallback callback)
    {
        m_pointerCallback = callback;
        m_pointerDownStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// A null or empty string hides its text element instead of showing a blank one.
    /// </summary>
    public void DisplayTooltip(string labelTxt = null, string titleTxt = null, string descTxt = null, bool enableDivider = true)
	{
		CloseTooltip();

		//Default Tooltip
		m_tooltip = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TOOLTIP_DLG) as TooltipDlg_UGUI;
		if(m_tooltip != null)
		{
            if (labelTxt != null && labelTxt != string.Empty)
            {
                m_tooltip.SetHeader1(labelTxt);
            }
            else
            {
                m_tooltip.DeactivateHeader1();
            }

			if(titleTxt != null && titleTxt != string.Empty)
			{
				m_tooltip.SetHeader2(titleTxt);
			}
			else
			{
				m_tooltip.DeactivateHeader2();
			}
			
			if(descTxt != null && descTxt != string.Empty)
			{
				m_tooltip.SetBody(descTxt);
			}
			else
			{
				m_tooltip.DeactivateBody();
			}
	
			m_tooltip.ActivateDivider(enableDivider);
        }
	}

	public void DisplayOVRTooltip(NkSoldierInfo solInfo)
	{
		CloseTooltip();

		m_ovrTooltip = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.OVR_TOOLTIP_DLG) as TooltipOVRDlg_UGUI;
		if(m_ovrTooltip != null)
		{
			m_ovrTooltip.SetSoldierStats(solInfo);
		}
	}

	public void DisplayRPSTooltip(NkSoldierInfo solInfo)
	{
		CloseTooltip();

		m_rpsTooltip = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.RPS_TOOLTIP_DLG) as TooltipRPSDlg_UGUI;
		if(m_rpsTooltip != null)
		{
			m_rpsTooltip.SetSoldierStats(solInfo);
		}
	}

	public void DisplaySquadTooltip(Dictionary<int, NkSoldierInfo> squadMap)
	{
		CloseTooltip();

		m_squadTooltip = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SQUAD_TOOLTIP_DLG) as TooltipSquadDlg_UGUI;
		if(m_squadTooltip != null)
		{
			m_squadTooltip.SetSoldierStats(squadMap);
		}
	}

	public void DisplayStealableResourcesTooltip( GAME.WORLDMAP_TERRITORY_PLAYER_INFO playerInfo )
	{
		CloseTooltip();

		m_stealableResourcesTooltip	= NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.ABUNDANT_RESOURCES_TOOLTIP_DLG) as AbundantResourcesTooltipDlg_UGUI;
		if(m_stealableResourcesTooltip != null)
		{
			m_stealableResourcesTooltip.SetData( playerInfo );
		}
	}

	/// <summary>
	/// Adds one icon per stat to the general tooltip only. It does nothing when another kind, or
	/// none, is open. Each stat's m_nParam is cast to a battle skill detail code to look up the
	/// icon.
	/// </summary>
	public void SetAbilityStats(List<ABILITY_STAT> vStats)
	{
		if(m_tooltip != null)
		{
			for(int i = 0; i < vStats.Count; ++i)
			{
				ABILITY_NOTIF abilityNotif = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif((eBATTLESKILL_DETAIL_CODE)vStats[i].m_nParam);
				m_tooltip.AddAbilityStat(abilityNotif);
			}
		}
	}

	/// <summary>
	/// Forgets every form reference and the pending pointer callback. The anchor and the dirty flag
	/// are kept.
	/// </summary>
	public void CloseTooltip()
	{
		if(m_tooltip != null)
		{
			m_tooltip.Close();
		}

		if(m_ovrTooltip != null)
		{
			m_ovrTooltip.Close();
		}

		if(m_rpsTooltip != null)
		{
			m_rpsTooltip.Close();
		}

		if(m_squadTooltip != null)
		{
			m_squadTooltip.Close();
		}

		if(m_stealableResourcesTooltip != null)
		{
			m_stealableResourcesTooltip.Close();
		}

		m_ovrTooltip = null;
		m_rpsTooltip = null;
		m_squadTooltip = null;
		m_stealableResourcesTooltip	= null;
		m_tooltip = null;
        m_pointerCallback = null;
	}

	/// <summary>
	/// Positioning is deferred: this only records the request, and the next Update does the work
	/// once the form has a measurable size.
	/// </summary>
	public void SetTooltipPos(Vector3 position, Vector2 halfDimensions, eTOOLTIP_OFFSET offsetDirection = eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP, bool dynamicPositioning = false)
	{
		m_position = position;
		m_halfDimensions = halfDimensions;
		m_offsetDirection = offsetDirection;
		m_bDynamicPositioning  = dynamicPositioning;
		m_dirty = true;
	}

	public void Update()
	{
        if( m_pointerCallback != null )
        {
            float currentTime    = Time.realtimeSinceStartup;
            float elapsedTime    = currentTime - m_pointerDownStartTime;
            // Example: SetCallback at 10.00 s, so the callback runs on the first Update after
            // 10.25 s, and the field is then cleared so it runs only once.
            if( elapsedTime > 0.25f )
            {
                m_pointerCallback();
                m_pointerCallback    = null;
            }
        }

		if(m_dirty)
		{
			UpdateTooltipPosition();
		}
	}

	/// <summary>
	/// Placement reads the first non-null form in a fixed order. Because only one can be open, that
	/// is the current form.
	/// </summary>
	private void UpdateTooltipPosition()
	{
		if(m_tooltip != null || m_ovrTooltip != null || m_rpsTooltip != null || m_squadTooltip != null || m_stealableResourcesTooltip != null)
		{
			Vector2 dimensions = new Vector2();
			Vector3 localPosition = new Vector3();

            if (m_tooltip != null)
            {
                localPosition = m_tooltip.GetPosition();
                dimensions = m_tooltip.GetDimensions();
            }
            else if (m_ovrTooltip != null)
            {
                localPosition = m_ovrTooltip.GetPosition();
                dimensions = m_ovrTooltip.GetDimensions();
            }
            else if (m_rpsTooltip != null)
            {
                localPosition = m_rpsTooltip.GetPosition();
                dimensions = m_rpsTooltip.GetDimensions();
            }
            else if (m_squadTooltip != null)
            {
                localPosition = m_squadTooltip.GetPosition();
                dimensions = m_squadTooltip.GetDimensions();
            }
            else if (m_stealableResourcesTooltip != null)
            {
                localPosition = m_stealableResourcesTooltip.GetPosition();
                dimensions = m_stealableResourcesTooltip.GetDimensions();
            }

			// A zero width returns with m_dirty still true, so placement is retried on every
			// Update until the form reports a size. The same happens when no form is open.
			if(dimensions.x == 0)
			{
				return;
			}

			Vector2 halfTooltipDimensions = new Vector2(dimensions.x * 0.5f, dimensions.y * 0.5f);
			// The anchored size is halved once more here, so a halfDimensions.y of 30 contributes
			// 15.
			Vector2 halfObjDimensions = new Vector2(m_halfDimensions.x * 0.5f, m_halfDimensions.y * 0.5f);

			Vector3 position = m_position;
			// With dynamic positioning, an upward request flips to downward when the anchor y plus
			// the tooltip height is above zero. For example, y = -10 with height 40 gives 30, so
			// the tooltip goes below. The flip is stored in the field, so later retries keep going
			// downward until SetTooltipPos is called again.
			if(m_bDynamicPositioning && m_offsetDirection == eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP)
			{
				if(m_position.y + dimensions.y > 0.0f)
				{
					m_offsetDirection = eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_DOWN;
				}
				else
				{
					m_offsetDirection = eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP;
				}
			}

			// Worked example for UP: anchor y 100, tooltip height 40 (half 20), halfDimensions.y
			// 30 (halved to 15), so the center y is 100 + 35 = 135. Only the axis of the chosen
			// direction moves, and the other keeps the anchor value.
			if(m_offsetDirection == eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP)
			{
				position.y = m_position.y + (halfTooltipDimensions.y + halfObjDimensions.y);
			}

			if(m_offsetDirection == eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_DOWN)
			{
				position.y = m_position.y - (halfTooltipDimensions.y +  halfObjDimensions.y);
			}
			
			if(m_offsetDirection == eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_RIGHT)
			{
				 position.x = m_position.x + (halfTooltipDimensions.x +  halfObjDimensions.x);
			}
			
			if(m_offsetDirection == eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_LEFT)
			{
				position.x = m_position.x - (halfTooltipDimensions.x +  halfObjDimensions.x);
			}

			FitToScreen(ref position, halfTooltipDimensions, localPosition);
			if(m_tooltip != null)
			{
				m_tooltip.SetPosition(position);
                m_tooltip.ActivatePanel();
			}
			else if(m_ovrTooltip != null)
			{
				m_ovrTooltip.SetPosition(position);
				m_ovrTooltip.ActivatePanel();
			}
			else if(m_rpsTooltip != null)
			{
				m_rpsTooltip.SetPosition(position);
				m_rpsTooltip.ActivatePanel();
			}
			else if(m_squadTooltip != null)
			{
				m_squadTooltip.SetPosition(position);
				m_squadTooltip.ActivatePanel();
			}
			else if(m_stealableResourcesTooltip != null)
			{
				m_stealableResourcesTooltip.SetPosition(position);
				m_stealableResourcesTooltip.ActivatePanel();
			}

			m_dirty = false;
		}
	}

	/// <summary>
	/// Projects the tooltip's two corners to pixels with the first UI camera, which must exist. It
	/// shifts the box so each edge lies inside the camera's pixel rectangle, and centers the box on
	/// an axis where it is still too large. It writes back only x and y, so z is kept. The new
	/// center is taken from the far corner alone, minus half the size measured before any shift.
	/// </summary>
	private void FitToScreen(ref Vector3 position, Vector2 halfDimensions, Vector3 localPosition)
	{
		Vector3 topLeft = position;
		topLeft.x -= halfDimensions.x;
		topLeft.y -= halfDimensions.y;

		Vector3 bottomRight = position;
		bottomRight.x += halfDimensions.x;
		bottomRight.y += halfDimensions.y;

		Vector3 screenPos = NrTSingleton<UIManager>.Instance.uiCameras[0].camera.WorldToScreenPoint(topLeft);
		Vector3 screenPos2 = NrTSingleton<UIManager>.Instance.uiCameras[0].camera.WorldToScreenPoint(bottomRight);

		float width = screenPos2.x - screenPos.x;
		float height = screenPos2.y - screenPos.y;

		Vector2 minXYBounds = new Vector2(0.0f, 0.0f);
		Vector3 maxXYBounds = new Vector2(NrTSingleton<UIManager>.Instance.uiCameras[0].camera.pixelWidth, NrTSingleton<UIManager>.Instance.uiCameras[0].camera.pixelHeight);

		// top
		if(screenPos2.y > maxXYBounds.y)
		{
			screenPos2.y -= screenPos2.y - maxXYBounds.y;
			screenPos.y -= screenPos2.y - maxXYBounds.y;
		}

		// bottom
		if(screenPos.y < minXYBounds.y)
		{
			screenPos2.y += minXYBounds.y - screenPos.y;
			screenPos.y += minXYBounds.y - screenPos.y;
		}

		// right
		if(screenPos2.x > maxXYBounds.x)
		{
			screenPos2.x -= screenPos2.x - maxXYBounds.x;
			screenPos.x -= screenPos2.x - maxXYBounds.x;
		}

		// left
		if(screenPos.x < minXYBounds.x)
		{
			screenPos2.x += minXYBounds.x - screenPos.x;
			screenPos.x += minXYBounds.x - screenPos.x;
		}

		// force tooltip within screen edge bounds
		if(screenPos2.x > maxXYBounds.x)
		{
			screenPos2.x = (maxXYBounds.x + minXYBounds.x) * 0.5f + width * 0.5f;
			screenPos.x = (maxXYBounds.x + minXYBounds.x) * 0.5f - width * 0.5f;
		}
		
		if(screenPos2.y > maxXYBounds.y)
		{
			screenPos2.y = (maxXYBounds.y + minXYBounds.y) * 0.5f + height * 0.5f;
			screenPos.y = (maxXYBounds.y + minXYBounds.y) * 0.5f - height * 0.5f;
		}

		// Example: pixelHeight 800, far corner at 850 and height 100 give a far corner clamped to
		// 800 and a center of 750, which is converted back to world space.
		screenPos2.x -= width * 0.5f;
		screenPos2.y -= height * 0.5f;

		bottomRight = NrTSingleton<UIManager>.Instance.uiCameras[0].camera.ScreenToWorldPoint(screenPos2);
		topLeft = NrTSingleton<UIManager>.Instance.uiCameras[0].camera.ScreenToWorldPoint(screenPos);

		position.x = bottomRight.x;
		position.y = bottomRight.y;
	}

	/// <summary>
	/// Answers for the first open form in the fixed order, which is the only open one. A null
	/// object, or no open form, gives false.
	/// </summary>
	public bool CheckIfObjectIsPartOfTooltip(GameObject objectToCheck)
	{
		// check default tooltip
		if(m_tooltip != null && objectToCheck != null)
		{
			bool bIsTooltipObject = m_tooltip.CheckIfObjectIsPartOfTooltip(objectToCheck);
			return bIsTooltipObject;
		}

		// check ovr tooltip
		if(m_ovrTooltip != null && objectToCheck != null)
		{
			bool bIsTooltipObject = m_ovrTooltip.CheckIfObjectIsPartOfTooltip(objectToCheck);
			return bIsTooltipObject;
		}

		// check rps tooltip
		if(m_rpsTooltip != null && objectToCheck != null)
		{
			bool bIsTooltipObject = m_rpsTooltip.CheckIfObjectIsPartOfTooltip(objectToCheck);
			return bIsTooltipObject;
		}

		// check squad tooltip
		if(m_squadTooltip != null && objectToCheck != null)
		{
			bool bIsTooltipObject = m_squadTooltip.CheckIfObjectIsPartOfTooltip(objectToCheck);
			return bIsTooltipObject;
		}

		// check stealable resouces tooltip
		if(m_stealableResourcesTooltip != null && objectToCheck != null)
		{
			bool bIsTooltipObject = m_stealableResourcesTooltip.CheckIfObjectIsPartOfTooltip(objectToCheck);
			return bIsTooltipObject;
		}

		return false;
	}

	/// <summary>
	/// True while a requested placement has not yet been applied, for example while the form still
	/// measures zero width.
	/// </summary>
	public bool TooltipIsPositioning()
	{
		return m_dirty;
	}
}
