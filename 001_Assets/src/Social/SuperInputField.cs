using UnityEngine.Events;
using UnityEngine.UI;

// An input field that also tells when the player is done typing (the keyboard's Done key, or the end of the edit).
public class SuperInputField : InputField
{
	public UnityEvent onKeyboardDone = new UnityEvent();

	protected override void Awake()
	{
		base.Awake();
		onEndEdit.AddListener(OnEndEdit);
	}

	private void OnEndEdit(string text)
	{
		onKeyboardDone.Invoke();
	}
}
