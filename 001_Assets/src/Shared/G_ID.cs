// Form ids of the old form manager (UnityForms.FormsManager). An id named like a G_ID_UGUI id is that UGUI form
// (same number, so the code's casts between the two id types agree); the others have no form in this client.
public enum G_ID
{
	MSGBOX_DLG = G_ID_UGUI.MSGBOX_DLG,

	WHISPER_DLG = 10001,
	COLLECT_DLG,
	FRIEND_HELP_USE,
	BATTLE_CHANGE_LEADERSHIP,
	CHANGE_FOLLOWER_DLG,
	WAREHOUSE_INVENTORY_DLG,
	BATTLE_RESULT_DLG,
}
