using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// One "to-do" item of the HUD dashboard: enabled / visible by its own rule (UpdatePriority), sorted by priority,
// its button takes the player to the action.
public abstract class DashboardItem : MonoBehaviour
{
	public class ItemEvent : UnityEvent<DashboardItem> { }

	public static ItemEvent s_itemChanged = new ItemEvent();
	public static ItemEvent s_persistenceChanged = new ItemEvent();

	public int BasePriority = 1;
	public bool m_persistent = false;
	public Button m_button;

	bool m_enabled = false;
	bool m_visible = true;
	public float m_updateInterval = 0f;
	float m_nextUpdateTime = 0f;

	public bool Persistent
	{
		get { return m_persistent; }
		set
		{
			if (m_persistent != value)
			{
				m_persistent = value;
				s_persistenceChanged.Invoke(this);
			}
		}
	}

	public void StartItem()
	{
		if (m_button != null)
		{
			m_button.onClick.AddListener(OnTakeToAction);
		}
		OnStartItem();
	}

	public void StopItem()
	{
		if (m_button != null)
		{
			m_button.onClick.RemoveListener(OnTakeToAction);
		}
		OnStopItem();
	}

	// called every frame for persistent items: re-evaluates once the update interval has passed
	public void UpdateItem()
	{
		if (Time.time >= m_nextUpdateTime)
		{
			ForceUpdateItem();
		}
	}

	public void ForceUpdateItem()
	{
		m_nextUpdateTime = Time.time + m_updateInterval;
		UpdatePriority();
	}

	// tells the dashboard's listeners that the item of this type changed
	protected static void FormChangeItemFireEvent(System.Type itemType)
	{
		DashboardItem item = NrTSingleton<DashboardSystem>.Instance.GetItem(itemType);
		if (item != null)
		{
			s_itemChanged.Invoke(item);
		}
	}

	public bool IsVisible()
	{
		return m_enabled && m_visible;
	}

	public bool IsEnabled()
	{
		return m_enabled;
	}

	public int GetCurrentPriority()
	{
		return BasePriority;
	}

	protected void Enable()
	{
		SetState(true, m_visible);
	}

	protected void Disable()
	{
		SetState(false, m_visible);
	}

	protected void SetVisible(bool visible)
	{
		SetState(m_enabled, visible);
	}

	protected void SetUpdateInterval(float seconds)
	{
		m_updateInterval = seconds;
		m_nextUpdateTime = Time.time + seconds;
	}

	protected void ResetUpdateInterval()
	{
		m_updateInterval = 0f;
	}

	void SetState(bool enabled, bool visible)
	{
		if (m_enabled == enabled && m_visible == visible)
		{
			return;
		}
		m_enabled = enabled;
		m_visible = visible;
		s_itemChanged.Invoke(this);
	}

	protected virtual void OnStartItem()
	{
	}

	protected virtual void OnStopItem()
	{
	}

	protected abstract void OnTakeToAction();

	protected abstract void UpdatePriority();
}
