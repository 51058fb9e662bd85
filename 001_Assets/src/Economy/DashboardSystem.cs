/*
 * A global registry that maps each dashboard item type to one live item, gathered from the
 * DashboardManagers that register with it. Other code looks items up by type to force an update or
 * to read whether they are enabled. Code can also subscribe per type to change notifications.
 * These fire when an item raises DashboardItem.s_itemChanged, and for every stored type whenever a
 * manager registers. Per-type callbacks are also recorded, so items can tell whether a static
 * event handler is already hooked up.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class DashboardSystem : NrTSingleton<DashboardSystem>
{
	Dictionary<Type, DashboardItem> m_dashBoardItems = new Dictionary<Type, DashboardItem>();
	Dictionary<Type, UnityEvent> m_itemChangedListeners = new Dictionary<Type, UnityEvent>();
	List<DashboardManager> m_dashboardManagers = new List<DashboardManager>();
	/// <summary>
	/// Delegates compare equal when they target the same method and instance, so a static handler
	/// registered by several items is stored once.
	/// </summary>
	private Dictionary<Type, List<Delegate>> m_persistentCallbacks = new Dictionary<Type, List<Delegate>>();

	DashboardSystem()
	{
		DashboardItem.s_itemChanged.AddListener( OnItemChanged );
	}

	public void RegisterManager(DashboardManager manager)
	{
		if( null == manager || m_dashboardManagers.IndexOf(manager) != -1 )
		{
			return;
		}

		m_dashboardManagers.Add(manager);
		AddItems(manager.Items);
	}

	public void UnregisterManager(DashboardManager manager)
	{
		if (null == manager || m_dashboardManagers.IndexOf(manager) == -1)
		{
			return;
		}

		RemoveItems(manager.Items);
		m_dashboardManagers.Remove(manager);
	}

	public void UpdateManagers()
	{
		foreach( DashboardManager manager in m_dashboardManagers )
		{
			manager.UpdateAllItems();
		}
	}

	public void ForceUpdateDashboardItem( Type itemType )
	{
		DashboardItem itemToUpdate = ValidateKey( itemType );
		if( null != itemToUpdate )
		{
			itemToUpdate.UpdateItem();
		}
	}

	public bool HasPersistentListener(Type itemType, Delegate callback)
	{
		if (!m_persistentCallbacks.ContainsKey(itemType))
		{
			return false;
		}

		return m_persistentCallbacks[itemType].Contains(callback);
	}

	public bool RegisterPersistentListener( Type itemType, Delegate callback )
	{
		if (HasPersistentListener(itemType, callback))
		{
			return false;
		}

		if (!m_persistentCallbacks.ContainsKey(itemType ))
		{
			m_persistentCallbacks[itemType] = new List<Delegate>();
		}

		m_persistentCallbacks[itemType].Add(callback);
		return true;
	}

	void AddItems(List<DashboardItem> items)
	{
		foreach( DashboardItem item in items )
		{
			Type itemType = item.GetType();
			// The first item of a type wins. Later items of the same type from other managers are
			// not stored.
			if(null == ValidateKey(itemType))
			{
				m_dashBoardItems.Add(itemType, item);
			}
		}

		// Fires for every stored type, not only the new ones, so listeners added before the items
		// existed are notified.
		foreach( KeyValuePair<Type,DashboardItem> pair in m_dashBoardItems )
		{
			FireTypeChanged(pair.Key);
		}
	}

	void RemoveItems(List<DashboardItem> items)
	{
		foreach( DashboardItem item in items )
		{
			Type itemType = item.GetType();
			if (null != ValidateKey(itemType))
			{
				// Removes the entry for the type even when the stored item came from a different
				// manager.
				m_dashBoardItems.Remove(itemType);
			}
		}
	}

	public DashboardItem GetItem( Type itemType )
	{
		return ValidateKey( itemType );
	}

	public bool IsItemEnabled( Type itemType )
	{
		DashboardItem item = ValidateKey( itemType );

		if( null == item )
		{
			return false;
		}

		return m_dashBoardItems[itemType].IsEnabled();
	}

	public void AddItemChangedListener( Type itemType, UnityAction cb )
	{
		UnityEvent itemEvent = null;

		if(false == m_itemChangedListeners.ContainsKey( itemType ))
		{
			itemEvent = new UnityEvent();
			m_itemChangedListeners.Add( itemType, itemEvent );
		}
		else
		{
			itemEvent = m_itemChangedListeners[ itemType ];
		}

		itemEvent.AddListener( cb );
	}

	public void RemoveItemChangedListener( Type itemType, UnityAction cb )
	{
		if (false == m_itemChangedListeners.ContainsKey(itemType))
		{
			return;
		}

		m_itemChangedListeners[itemType].RemoveListener( cb );
	}

	DashboardItem ValidateKey( Type type )
	{
		if( false == m_dashBoardItems.ContainsKey( type ) )
		{
			return null;
		}

		DashboardItem item = m_dashBoardItems[type];
		// Unity's overloaded null check is true for destroyed components. Such stale entries are
		// dropped here and null is returned.
		if( null == item )
		{
			m_dashBoardItems.Remove( type );
		}

		return item;
	}

	void OnItemChanged( DashboardItem item )
	{
		FireTypeChanged( item.GetType() );
	}

	void FireTypeChanged( Type type )
	{
		if( m_itemChangedListeners.ContainsKey( type ) )
		{
			m_itemChangedListeners[ type ].Invoke();
		}
	}
}
