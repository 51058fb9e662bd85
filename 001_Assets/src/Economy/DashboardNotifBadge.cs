/*
 * Turns a notification badge on or off from the enabled state of a chosen set of dashboard item
 * types, named in the inspector by type name. On first use it collects, by reflection, every
 * concrete DashboardItem subclass in that assembly into a static name-to-type map. Each badge
 * resolves its names against that map and listens to DashboardSystem for changes to those types.
 * Subclasses can override CanShow to force or veto the badge per type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class DashboardNotifBadge : MonoBehaviour
{
	protected enum ShowFlags
	{
		IGNORE = -1,
		HIDE = 0,
		SHOW = 1
	}

	static private Dictionary<string, Type> s_dashboardItemTypes = new Dictionary<string, Type>();

	public GameObject m_toSetActive;
	/// <summary>
	/// Each entry must equal a type's ToString() text, the namespace-qualified name, or the
	/// dictionary lookup in GatherTypes throws.
	/// </summary>
	public string[] m_typesToListenForStrindices = new string[0];
	protected List<Type> m_typesToListenFor = new List<Type>();
	public GameObject[] m_toHideIfActive = new GameObject[0];

	void Start()
	{
		FindDashboardClasses();
		GatherTypes();
		ValidateActive();
		ListenItemChanged();
	}

	void OnDestroy()
	{
		UnlistenItemChanged();
	}

	virtual protected ShowFlags CanShow( Type itemType )
	{
		return ShowFlags.IGNORE;
	}

	void ListenItemChanged()
	{
		foreach( Type type in m_typesToListenFor )
		{
			NrTSingleton<DashboardSystem>.Instance.AddItemChangedListener( type, ValidateActive );
		}
	}

	void UnlistenItemChanged()
	{
		foreach( Type type in m_typesToListenFor )
		{
			NrTSingleton<DashboardSystem>.Instance.RemoveItemChangedListener( type, ValidateActive );
		}
	}

	void GatherTypes()
	{
		m_typesToListenFor.Clear();

		foreach( string classIndex in m_typesToListenForStrindices )
		{
			m_typesToListenFor.Add( s_dashboardItemTypes[ classIndex ] );
		}
	}

	void FindDashboardClasses()
	{
		// Filled once per process and shared by all badges.
		if( s_dashboardItemTypes.Count > 0 )
		{
			return;
		}

		List<Type> types = GetEnumerableOfType<DashboardItem>();

		int numTypes = types.Count;
		for( int index = 0; index < numTypes; ++index )
		{
			Type type = types[index];
			string strType = type.ToString();
			s_dashboardItemTypes.Add( strType, type );
		}
	}

	public static List<Type> GetEnumerableOfType<T>()
	{
		List<Type> objects = new List<Type>();

		foreach (Type type in
			Assembly.GetAssembly( typeof(T) ).GetTypes().Where( myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf( typeof( T ) ) ))
		{
			objects.Add( type );
		}

		return objects;
	}

	void ValidateActive()
	{
		Type lastType = null;
		bool allFalse = true;
		bool foundTrue = false;

		foreach( Type type in m_typesToListenFor )
		{
			if( NrTSingleton<DashboardSystem>.Instance.IsItemEnabled( type ) )
			{
				ShowFlags showFlags = CanShow( type );
				if( showFlags == ShowFlags.SHOW )
				{
					foundTrue = true;
					break;
				}
				else if( showFlags == ShowFlags.HIDE )
				{
					allFalse = false;
				}

				lastType = type;
			}
		}

		if(false == foundTrue)
		{
			// Without a SHOW, the badge is on only if no enabled type returned HIDE and at least
			// one type was enabled. With the base CanShow, which always returns IGNORE, that means
			// any listened type is enabled.
			foundTrue = allFalse && (null != lastType);
		}

		if( null != m_toSetActive )
		{
			m_toSetActive.SetActive( foundTrue );
		}

		foreach( GameObject target in m_toHideIfActive )
		{
			target.SetActive( !foundTrue );
		}
	}
}
