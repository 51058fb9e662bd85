using UnityEngine;

// The skill wipe's animation events (Mobile/GUI/Screen_Wipe) reach its form: the camera cut begins the skill, the
// clip's end ends the banner.
public class Battle_Wipe_Controls : MonoBehaviour
{
	void CameraCut()
	{
		GetWipe().CameraCut();
	}

	void OnSkillEnd()
	{
		GetWipe().OnSkillEnd();
	}

	static Battle_Wipe_UGUI GetWipe()
	{
		return NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_WIPE_DLG) as Battle_Wipe_UGUI;
	}
}
