using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Used to simply setup the closure of UGUI forms per prefab when the position of the form is unknown by the prefabs and must be located relative to the parent(s).
/// </summary>
public class FormCloser : MonoBehaviour
{
	private Form_UGUI m_parentForm;

	void Start()
	{
		// Unity appends "(Clone)" to instantiated objects, so the nearest such ancestor is taken
		// as the form's root panel.
		Transform parentFormTrans = base.gameObject.transform.parent;
		while (null != parentFormTrans)
		{
			if (parentFormTrans.name.EndsWith("(Clone)"))
			{
				break;
			}
			parentFormTrans = parentFormTrans.parent;
		}
		if (null != parentFormTrans)
		{
			m_parentForm = NrTSingleton<FormsManager_UGUI>.Instance.GetFormGUIFromPanel(parentFormTrans.gameObject);
			
		}
		else
		{
			Debug.LogWarning("FormCloser could not find parent ending with \"(Clone)\"");
		}

		// The close listener is added only when a form was found. Start runs once, so it is never
		// added twice.
		if (null != m_parentForm)
		{
			Button button = base.gameObject.GetComponent<Button>();
			if (null != button)
			{
				button.onClick.AddListener(this.OnPress);
			}
			else
			{
				Debug.LogWarning("FormCloser could not find button for parent \"" + parentFormTrans.name + "\" on object \"" + base.gameObject.name + "\"");
			}
		}
		else
		{
			if (null != parentFormTrans)
			{
				Debug.LogWarning("FormCloser could not find UGUI form for parent \"" + parentFormTrans.name + "\"");
			}
		}
	}

	void OnPress()
	{
		if (null != m_parentForm)
		{
			m_parentForm.Close();
		}
	}
}
