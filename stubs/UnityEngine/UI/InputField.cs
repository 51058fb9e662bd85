// Stand-in for the Unity engine (UnityEngine.UI.InputField): editable text with change and end-edit events.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public enum InputType
		{
			Standard = 0,
			AutoCorrect = 1,
			Password = 2
		}

		public class SubmitEvent : UnityEvent<string>
		{
		}

		public class OnChangeEvent : UnityEvent<string>
		{
		}

		string m_Text = "";
		SubmitEvent m_OnEndEdit = new SubmitEvent();
		OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		// the Text that shows what is typed
		public Text textComponent;

		public InputType inputType { get; set; }
		public TouchScreenKeyboardType keyboardType { get; set; }

		public string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? "";
				if (m_Text == newText)
				{
					return;
				}
				m_Text = newText;
				if (textComponent != null)
				{
					// The label gets the text as typed even when inputType is Password, whereas
					// Unity shows asterisks in its place.
					textComponent.text = m_Text;
				}
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}
	}
}
