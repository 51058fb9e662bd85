/*
 * Briefly distorts a fixed set of building materials when a third finger touches the screen, or
 * the middle mouse button is held where touch is unsupported. Start captures each found material
 * with its default _Thickness, _Noise and _Pixelize values. Update then runs a state machine that
 * fades those values to fixed targets, holds them, fades them back, and writes the current values
 * to every material each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShaderSizzle : MonoBehaviour
{
	private enum STATE { FADE_IN, HOLD, FADE_OUT };
	private STATE m_state = STATE.FADE_IN;
	private bool m_sizzle = false;
	private float m_time = 0.0f;

	/// <summary>
	/// m_default and m_current run parallel to m_materials, one entry per found object, packed as
	/// (thickness, noise, pixelize).
	/// </summary>
	private List<Vector3> m_default = new List<Vector3>();
	private List<Vector3> m_current = new List<Vector3>();

	private float m_targetEdgeThickness = 6.0f;
	private float m_targetNoiseStrength = 200.0f;
	private float m_targetPixelize = 512.0f;

	private List<Material> m_materials = new List<Material>();

	private void Start ()
	{
		Add("buildings/Extruded");
		Add("buildings/Blocky");
		Add("buildings/Base");
		Add("buildings/Resource");
		Add("buildings/BaronNode");
		Add("buildings/SkyScraper");
	}

	private void Add(string objName)
	{
		GameObject obj = GameObject.Find(objName);
		if (null != obj)
		{
			MeshRenderer rend = obj.GetComponent<MeshRenderer>();
			Material mat = rend.material;

			m_materials.Add(mat);

			// default
			Vector3 def = new Vector3();
			def.x = mat.GetFloat("_Thickness");
			def.y = mat.GetFloat("_Noise");
			def.z = mat.GetFloat("_Pixelize");

			m_default.Add(def);
			m_current.Add(def);
		}
	}

	float fade_time = 0.25f;

	private void Update ()
	{
		if (m_sizzle)
		{
			UpdateSizzle();
		}
		else
		{
			// if we have a third touch, start it up

			if (Input.touchSupported)
			{
				if (Input.touchCount > 2)
				{
					StartSizzle();
				}
			}
			else
			{
				if (Input.GetMouseButton(2))
				{
					StartSizzle();
				}
			}
		}
	}

	private void StartSizzle()
	{
		if (m_materials.Count > 0)
		{
			m_state = STATE.FADE_IN;
			m_time = fade_time;
			m_sizzle = true;
		}
	}

	private void PokeSizzle()
	{
		if (m_materials.Count > 0)
		{
			for (int i = 0; i < m_materials.Count; i++)
			{
				Material mat = m_materials[i];
				Vector3 cur = m_current[i];

				mat.SetFloat("_Thickness", cur.x);
				mat.SetFloat("_Noise", cur.y);
				mat.SetFloat("_Pixelize", cur.z);
			}
		}
	}

	private void UpdateSizzle()
	{
		float dt = Time.deltaTime;
		m_time -= dt;
		// Clamping to zero lets the exact equality checks below detect the end of each phase.
		if (m_time < 0.0f) { m_time = 0.0f; }

		// p falls from 1 to 0 during a fade, so in FADE_IN Lerp(target, default, p) moves from
		// default toward target: with default thickness 2, after 0.1 s p is 0.6 and thickness is
		// 3.6.
		float p = m_time / fade_time;

		switch (m_state)
		{
		case STATE.FADE_IN:
			for (int i = 0; i < m_materials.Count; i++)
			{
				Vector3 cur = m_current[i];

				Vector3 def = m_default[i];

				cur.x = Mathf.Lerp(m_targetEdgeThickness, def.x, p);
				cur.y = Mathf.Lerp(m_targetNoiseStrength, def.y, p);
				cur.z = Mathf.Lerp(m_targetPixelize, def.z, p);
				m_current[i] = cur;
			}

			if (m_time == 0.0f)
			{
				m_state = STATE.HOLD;
				// The target values stay applied for one second before fading back.
				m_time = 1.0f;
			}
			break;
		case STATE.HOLD:
			if (m_time == 0.0f)
			{
				m_state = STATE.FADE_OUT;
				m_time = fade_time;
			}
			break;
		case STATE.FADE_OUT:
			for (int i = 0; i < m_materials.Count; i++)
			{
				Vector3 cur = m_current[i];

				Vector3 def = m_default[i];

				// With the Lerp arguments reversed, values return from the targets to their
				// defaults as p falls to 0.
				cur.x = Mathf.Lerp(def.x, m_targetEdgeThickness, p);
				cur.y = Mathf.Lerp(def.y, m_targetNoiseStrength, p);
				cur.z = Mathf.Lerp(def.z, m_targetPixelize, p);
				m_current[i] = cur;
			}

			if (m_time == 0.0f)
			{
				m_sizzle = false;
			}
			break;
		}

		PokeSizzle();
	}
}
