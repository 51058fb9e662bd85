// The move into a battle once the server opened it (GS_BATTLE_OPEN_ACK): the battle starts empty and is filled by
// the server's GS_BATTLE_SOLDIER_LIST_NFY / GS_BATTLE_CHAR_POS_NFY that follow; the battle HUD opens over it.
public static class NmMotionBlurLoading
{
	// the forms of the scene under the battle, hidden while it lasts
	static System.Collections.Generic.List<Form_UGUI> s_hiddenForms = new System.Collections.Generic.List<Form_UGUI>();

	public static void GoToNormalBattle()
	{
		HideSceneForms();
		Battle.Create(Battle.IsPVP ? eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP : eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVE);
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_CONTROL_DLG);
		// a PvP battle shows the accolades the server gives (GS_INFIBATTLE_ACCOLADE_NFY) as toasts
		if (Battle.IsPVP)
		{
			NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_ACCOLADE_NOTIF);
		}
	}

	// the battle's scene shows its own forms only: of the scene's forms (messages and loading pages aside) those kept
	// over a scene change stay, the main forms and the map hide until the battle is over, the others (popups, a battle
	// before it with its HUD, results and HP bars) close
	static void HideSceneForms()
	{
		FormsManager_UGUI forms = NrTSingleton<FormsManager_UGUI>.Instance;
		forms.CloseForm(G_ID_UGUI.BATTLE_CONTROL_DLG);
		FormLayer_UGUI[] layers = { FormLayer_UGUI.BACKGROUND, FormLayer_UGUI.MAIN, FormLayer_UGUI.MAIN2, FormLayer_UGUI.MAIN3 };
		foreach (FormLayer_UGUI layer in layers)
		{
			UnityEngine.Transform layerObj = forms.GetLayerObj(layer).transform;
			for (int i = layerObj.childCount - 1; i >= 0; i--)
			{
				UnityEngine.GameObject panel = layerObj.GetChild(i).gameObject;
				Form_UGUI form = forms.GetFormGUIFromPanel(panel);
				if (form == null || !form.ChangeSceneDestroy)
				{
					continue;
				}
				// the loadout, the step into the battle, closes with the screens it came from
				if ((form.ShowSceneType == UnityForms.FormsManager.FORM_TYPE_MAIN && !(form is BattleLoadoutDlg_UGUI)) || form is TerritoryViewDlg_UGUI)
				{
					if (panel.activeSelf)
					{
						form.Hide();
						s_hiddenForms.Add(form);
					}
				}
				else
				{
					forms.CloseForm(form.WindowID);
				}
			}
		}
	}

	// the battle is over (NkClientLogic.SetClearMiddleStage): its forms go (the HUD, the skill banner, the boss HP, the
	// accolade toast, an unanswered box, the HP bars) with its damage numbers, the scene's forms it hid show again
	public static void LeaveBattle()
	{
		FormsManager_UGUI forms = NrTSingleton<FormsManager_UGUI>.Instance;
		G_ID_UGUI[] battleForms = { G_ID_UGUI.BATTLE_CONTROL_DLG, G_ID_UGUI.BATTLE_WIPE_DLG, G_ID_UGUI.BATTLE_BOSSINFO_DLG, G_ID_UGUI.PVP_ACCOLADE_NOTIF, G_ID_UGUI.MSGBOX_DLG };
		foreach (G_ID_UGUI id in battleForms)
		{
			forms.CloseForm(id);
		}
		UnityEngine.Transform background = forms.GetLayerObj(FormLayer_UGUI.BACKGROUND).transform;
		for (int i = background.childCount - 1; i >= 0; i--)
		{
			Form_UGUI form = forms.GetFormGUIFromPanel(background.GetChild(i).gameObject);
			if (form is Battle_HpDlg_UGUI)
			{
				forms.CloseForm(form.WindowID);
			}
		}
		if (Battle.BATTLE != null)
		{
			Battle.BATTLE.HitText.Delete();
		}
		foreach (Form_UGUI form in s_hiddenForms)
		{
			if (form.Panel != null)
			{
				form.Show();
			}
		}
		s_hiddenForms.Clear();
	}
}
