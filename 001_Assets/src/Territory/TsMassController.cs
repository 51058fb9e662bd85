using UnityEngine;

// The pressed-terrain mesh made by TsMass: its own material, faded from one alpha to another.
public class TsMassController : MonoBehaviour
{
	// how the fade runs: once, over and over, or there and back
	public enum AnimProp
	{
		ONCE,
		LOOP,
		PINGPONG,
	}

	private Material m_material;
	private float m_fStartAlpha;
	private float m_fFinishAlpha;
	private float m_fTime;
	private float m_fElapsed;
	private AnimProp m_eAnimProp;
	private bool m_bAnimating;

	// a material of the mesh's own, so that fading it leaves the terrain's alone
	public void BindMaterial()
	{
		m_material = GetComponent<Renderer>().material;
	}

	/// <summary>
	/// Restarts the fade from the start. With fTime of zero or less, the finish alpha is set at
	/// once and Update leaves it unchanged.
	/// </summary>
	public void DeformMaterialAlpha(float fStartAlpha, float fFinishAlpha, float fTime, AnimProp kAnimProp)
	{
		m_fStartAlpha = fStartAlpha;
		m_fFinishAlpha = fFinishAlpha;
		m_fTime = fTime;
		m_fElapsed = 0f;
		m_eAnimProp = kAnimProp;
		m_bAnimating = true;
		SetAlpha(fTime > 0f ? fStartAlpha : fFinishAlpha);
	}

	void Update()
	{
		if (!m_bAnimating || m_fTime <= 0f)
		{
			return;
		}
		m_fElapsed += Time.deltaTime;
		float t = m_fElapsed / m_fTime;
		if (m_eAnimProp == AnimProp.ONCE && t >= 1f)
		{
			m_bAnimating = false;
			t = 1f;
		}
		else if (m_eAnimProp == AnimProp.LOOP)
		{
			// Keeps only the fractional part, so each period jumps back to the start alpha.
			t -= Mathf.Floor(t);
		}
		else if (m_eAnimProp == AnimProp.PINGPONG)
		{
			// Goes from 0 to 1 and back every two periods: t 0.5 gives 0.5, t 1.5 gives 0.5 and t
			// 2 gives 0.
			t = 1f - Mathf.Abs(t - 2f * Mathf.Floor(t / 2f) - 1f);
		}
		SetAlpha(Mathf.Lerp(m_fStartAlpha, m_fFinishAlpha, t));
	}

	void SetAlpha(float fAlpha)
	{
		if (m_material == null)
		{
			return;
		}
		Color color = m_material.color;
		color.a = fAlpha;
		m_material.color = color;
	}
}
