/*
 * Owns the dashboard items found on its direct children, starts them, and registers itself with
 * DashboardSystem. Each frame it updates only the persistent items. Any item-changed event sets a
 * dirty flag, and the next Update or UpdateAllItems then re-sorts the items by priority. It shows
 * at most m_maxItems of the visible ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DashboardManager : MonoBehaviour
{
	bool m_hasItemChanges = false;

	List<DashboardItem> m_items = new List<DashboardItem>();
	/// <summary>
	/// Items updated every frame. ItemPersistenceChanged keeps this list in step with each item's
	/// Persistent flag.
	/// </summary>
	List<DashboardItem> m_itemsToUpdate = new List<DashboardItem>();
	int m_maxItems = 4;

	public List<DashboardItem> Items { get { return m_items; } }

	void Start()
	{
		PullItemList();
		RefreshItems();

		DashboardItem.s_itemChanged.AddListener( ItemChanged );
		DashboardItem.s_persistenceChanged.AddListener( ItemPersistenceChanged );

		UpdateAllItems();
	}

	void OnDestroy()
	{
		NrTSingleton<DashboardSystem>.Instance.UnregisterManager(this);

		foreach( DashboardItem item in m_items )
		{
			item.StopItem();
		}
	}

	void Update()
	{
		foreach( DashboardItem item in m_itemsToUpdate )
		{
			item.UpdateItem();
		}
			
		// The refresh is deferred to here, so several changes within one frame cause a single
		// re-sort.
		ValidateUpdates();
	}

	public void UpdateAllItems()
	{
		foreach( DashboardItem item in m_items )
		{
			item.ForceUpdateItem();
		}
		
		ValidateUpdates();
	}

	void ValidateUpdates()
	{
		if(m_hasItemChanges)
		{
			m_hasItemChanges = false;

			RefreshItems();
		}
	}

	void PullItemList()
	{
		m_items.Clear();

		int numChildren = transform.childCount;
		for( int index = 0; index < numChildren; ++index )
		{
			GameObject gObj = transform.GetChild( index ).gameObject;
			DashboardItem item = gObj.GetComponent<DashboardItem>();
			if( null != item )
			{
				m_items.Add( item );

				if( item.Persistent )
				{
					m_itemsToUpdate.Add( item );
				}

				item.StartItem();
			}
		}

		NrTSingleton<DashboardSystem>.Instance.RegisterManager(this);
	}

	void RefreshItems()
	{
		m_items.Sort( ItemSortFunc );

		int activeCount = 0;

		foreach( DashboardItem item in m_items )
		{
			// Moving each item to the end in sorted order makes the sibling order match the
			// priority order.
			item.gameObject.transform.SetAsLastSibling();

			bool itemVisible = item.IsVisible();
			// Only visible items count toward the limit. With a limit of 4 and six visible items,
			// the two lowest-priority ones are deactivated.
			item.gameObject.SetActive( itemVisible && (m_maxItems > activeCount) );

			if(itemVisible)
			{
				++activeCount;
			}
		}
	}

	int ItemSortFunc( DashboardItem itemA, DashboardItem itemB )
	{
		// B is compared with A, which sorts in descending priority.
		return itemB.GetCurrentPriority().CompareTo( itemA.GetCurrentPriority() );
	}

	void ItemChanged( DashboardItem item )
	{
		m_hasItemChanges = true;
	}

	void ItemPersistenceChanged( DashboardItem item )
	{
		bool hasPersistance = item.Persistent;

		if( hasPersistance )
		{
			if( false == m_itemsToUpdate.Contains( item ) )
			{
				m_itemsToUpdate.Add( item );
			}
		}
		else if( m_itemsToUpdate.Contains( item ))
		{
			m_itemsToUpdate.Remove( item );
		}
	}

	public void SetMaxItems( int max )
	{
		if( m_maxItems == max )
		{
			return;
		}

		m_maxItems = max;

		RefreshItems();
	}
}
