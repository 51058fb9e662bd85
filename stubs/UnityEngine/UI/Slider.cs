// Stand-in for the Unity engine (UnityEngine.UI.Slider, Scrollbar): value controls clamped to their range.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		float m_MinValue;
		float m_MaxValue = 1f;
		bool m_WholeNumbers;
		float m_Value;
		SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				m_MinValue = value;
				Set(m_Value, true);
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				m_MaxValue = value;
				Set(m_Value, true);
			}
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set
			{
				m_WholeNumbers = value;
				Set(m_Value, true);
			}
		}

		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value, true); }
		}

		public float normalizedValue
		{
			get
			{
				if (Mathf.Approximately(m_MinValue, m_MaxValue))
				{
					return 0f;
				}
				return Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
			}
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		float ClampValue(float input)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers)
			{
				newValue = Mathf.Round(newValue);
			}
			return newValue;
		}

		void Set(float input, bool sendCallback)
		{
			float newValue = ClampValue(input);
			if (m_Value == newValue)
			{
				return;
			}
			m_Value = newValue;
			if (sendCallback)
			{
				m_OnValueChanged.Invoke(newValue);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		float m_Value;

		public float value
		{
			get { return m_Value; }
			// The value is only clamped to 0..1; Unity's Scrollbar also has an onValueChanged
			// event fired on change, which this stub lacks.
			set { m_Value = Mathf.Clamp01(value); }
		}
	}
}
