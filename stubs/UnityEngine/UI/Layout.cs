// Stand-in for the Unity engine (UnityEngine.UI layout: LayoutGroup, Horizontal/VerticalLayoutGroup, LayoutElement; UnityEngine.RectOffset): the settings only, no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class RectOffset
	{
		public int left { get; set; }
	}
}

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		RectOffset m_Padding = new RectOffset();

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		public virtual void CalculateLayoutInputVertical()
		{
		}
	}

	public class HorizontalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
	}

	public class LayoutElement : UIBehaviour
	{
		public LayoutElement()
		{
			minWidth = -1f;
			preferredWidth = -1f;
		}

		public float minWidth { get; set; }
		public float preferredWidth { get; set; }
	}
}
