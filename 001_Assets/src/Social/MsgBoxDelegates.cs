// The message boxes' answer callbacks and button sets.
public delegate void YesDelegate(object a_oObject);

public delegate void NoDelegate(object a_oObject);

public enum eMsgType
{
	MB_OK = 0,
	MB_OK_CANCEL,
	MB_OK_CHECKBOX,
	MB_OK_CANCEL_CHECKBOX,
	YES_NO,
	CUSTOM_MSG_TWO_BUTTON,
	NETWORK,
}
