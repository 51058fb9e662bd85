// Stand-in for the Unity engine (UnityEngine.UI.Graphic, MaskableGraphic, Text, Image, RawImage): the drawable UI elements (no drawing: colour, material, content).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultUI;

		Color m_Color = Color.white;
		Material m_Material;
		bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public virtual Material defaultMaterial
		{
			get
			{
				if (s_DefaultUI == null)
				{
					s_DefaultUI = new Material(Shader.Find("UI/Default"));
				}
				return s_DefaultUI;
			}
		}

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set { m_Material = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public Canvas canvas
		{
			get { return GetComponentInParent<Canvas>(); }
		}

		// Unity requires a CanvasRenderer next to every Graphic.
		protected override void Awake()
		{
			base.Awake();
			if (GetComponent<CanvasRenderer>() == null)
			{
				gameObject.AddComponent<CanvasRenderer>();
			}
		}

		// Hit test for the GraphicRaycaster: the rect contains the point and no CanvasGroup blocks raycasts.
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled || !raycastTarget)
			{
				return false;
			}
			return HitsRect(gameObject, sp, eventCamera);
		}

		// The object's rect contains the point and no CanvasGroup blocks raycasts.
		internal static bool HitsRect(GameObject go, Vector2 sp, Camera eventCamera)
		{
			RectTransform rt = go.transform as RectTransform;
			if (rt == null || !ContainsScreenPoint(rt, sp, eventCamera))
			{
				return false;
			}
			return CanvasGroup.AllGroupsAllow(go, true);
		}

		// The rect's screen bounds: world corners as they are (overlay canvas) or seen through the canvas camera.
		static bool ContainsScreenPoint(RectTransform rt, Vector2 sp, Camera cam)
		{
			Vector3[] corners = new Vector3[4];
			rt.GetWorldCorners(corners);
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
			Vector2 max = new Vector2(float.MinValue, float.MinValue);
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = cam != null ? cam.WorldToScreenPoint(corners[i]) : corners[i];
				min = Vector2.Min(min, new Vector2(p.x, p.y));
				max = Vector2.Max(max, new Vector2(p.x, p.y));
			}
			return sp.x >= min.x && sp.x <= max.x && sp.y >= min.y && sp.y <= max.y;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}
}
