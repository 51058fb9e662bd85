using UnityEngine.EventSystems;
using UnityEngine.UI;

// The game's own button and toggle of the newer screens: a Button / Toggle that, pressed, hands the screen's tooltip
// function to the TooltipManager (which makes the tooltip once the press is held) and closes the tooltip on release.
public class DalvovioButton : Button, IPointerDownHandler, IPointerUpHandler
{
	private DalvovioToggle.PointerCallback m_createTooltip;

	public void SetTooltipCreationFunction(DalvovioToggle.PointerCallback createTooltip)
	{
		m_createTooltip = createTooltip;
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		if (m_createTooltip != null)
		{
			NrTSingleton<TooltipManager>.Instance.SetCallback(m_createTooltip);
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		if (m_createTooltip != null)
		{
			NrTSingleton<TooltipManager>.Instance.CloseTooltip();
		}
	}
}

public class DalvovioToggle : Toggle, IPointerDownHandler, IPointerUpHandler
{
	public delegate void PointerCallback();

	private PointerCallback m_createTooltip;

	public void SetTooltipCreationFunction(PointerCallback createTooltip)
	{
		m_createTooltip = createTooltip;
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		if (m_createTooltip != null)
		{
			NrTSingleton<TooltipManager>.Instance.SetCallback(m_createTooltip);
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		if (m_createTooltip != null)
		{
			NrTSingleton<TooltipManager>.Instance.CloseTooltip();
		}
	}
}
