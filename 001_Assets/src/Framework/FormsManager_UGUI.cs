/*
 * Keeps every loaded UGUI form in a dictionary keyed by window ID, plus a depth list in load order
 * with the newest form last. LoadForm and LoadGroupForm create forms through the game message
 * handler, initialize them and append them to the depth list; CloseForm undoes that, or only hides
 * forms marked ShowHide. Update drives each visible form's Update in depth order, and LateUpdate
 * closes forms queued by AddReserveDeleteForm. Per-ID load and close events, one-shot load
 * overrides and a block list change what loading does. Layer objects under the scene's UGUI Canvas
 * are created on first use and ordered for drawing by layer value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////// class : FormsManager_UGUI
public class FormsManager_UGUI : NrTSingleton<FormsManager_UGUI>
{
	/// <summary>
	/// One parent object per FormLayer_UGUI value, created by GetLayerObj, which also uses the
	/// length 7 as its not-found marker.
	/// </summary>
	private GameObject[] m_layers = new GameObject[7];

    /// <summary>
    /// Keys are the window ID's enum value for LoadForm and a random number for LoadGroupForm; in
    /// both cases the form's WindowID equals its key.
    /// </summary>
    Dictionary<int, Form_UGUI> formList;     // 로드된 Form 객체
    /// <summary>
    /// Newest last; IsOnTop and GetTopFormFromLayer read positions from it, and CloseAllAfter
    /// closes whatever follows a given entry.
    /// </summary>
    List<int> formDepth;                     // Form 순서
    public List<int> reserveShowForm;        // 현재 화면에 보여주지 않고 대기 중인 Form, 하지만 load는 되어 있음
    public List<int> reserveDeleteForm;      // LateUpdate에서 닫기 위해 대기 중인 Form
    
    /// <summary>
    /// Events keyed by G_ID_UGUI.NONE fire for every form, after that form's own event.
    /// </summary>
    Dictionary<G_ID_UGUI, UnityEngine.Events.UnityEvent> m_formLoadedEvents = new Dictionary<G_ID_UGUI, UnityEngine.Events.UnityEvent>();
    Dictionary<G_ID_UGUI, UnityEngine.Events.UnityEvent> m_formClosedEvents = new Dictionary<G_ID_UGUI, UnityEngine.Events.UnityEvent>();
    /// <summary>
    /// Maps a requested ID to the ID actually loaded; the next load of the source ID consumes the
    /// entry.
    /// </summary>
    Dictionary<G_ID_UGUI, G_ID_UGUI> m_formLoadOverride = new Dictionary<G_ID_UGUI, G_ID_UGUI>();
    /// <summary>
    /// Only LoadForm consults this list.
    /// </summary>
    List<G_ID_UGUI> m_blockedForms = new List<G_ID_UGUI>();

    //=============================================================================================================
    private FormsManager_UGUI()
    {
        formList       = new Dictionary<int, Form_UGUI>();
        formDepth      = new List<int>();
        reserveShowForm = new List<int>();
        reserveDeleteForm = new List<int>();
    }

    //=============================================================================================================
    public bool Initialize()
    {
        return true;
    }

    //=============================================================================================================
    public void Update()
    {
        // Runs in load order and skips forms whose panel is inactive unless they set AlwaysUpdate;
        // animated closes finish here through Form_UGUI.Update.
        for(int i = 0; i < formDepth.Count; i++)
        {
            int index = formDepth[i];
            if ( !formList.ContainsKey(index) )
                continue;

            Form_UGUI targetDlg = formList[index];
            if(null != targetDlg)
            {
                if(null != targetDlg.Panel)
                {
					if (targetDlg.Panel.activeSelf == true || targetDlg.AlwaysUpdate == true)
                    {
                        targetDlg.Update();
                    }
                }
            }
        }
    }

    public void LateUpdate()
    {
        // 타이밍 문제 해결 - 유닛 레이드에서 창을 닫을 때, 창 안에 있는 캐릭의 정보를 체크해서 제대로 창을 닫지 못하는 경우 해결을 위해
        if (0 < reserveDeleteForm.Count)
        {
            for (int i = 0; i < reserveDeleteForm.Count; i++)
            {
				// Runs after every form's Update, so a close queued during Update takes effect at
				// the end of the frame.
				CloseForm((G_ID_UGUI)reserveDeleteForm[i]);
            }
            reserveDeleteForm.Clear();
        }
    }

    //=============================================================================================================
    public void Clear()
    {
        // Drops the registry only and leaves panels in place; DeleteAll is the call that destroys
        // them.
        formDepth.Clear();
        formList.Clear();
    }

    //=============================================================================================================
    // UI그룹을 불러오는 경우 
    //=============================================================================================================
    public Form_UGUI LoadGroupForm(G_ID_UGUI windowID)
    {
        // A pending override is consumed here too, but the block list is not checked.
        windowID = PopLoadFormOverride(windowID);

        // A random key lets the same window be loaded more than once. A hash from 0 to 10501 is
        // moved up, so 300 becomes 10801; negative hashes and larger ones stay as they are.
        int nUID = System.Guid.NewGuid().GetHashCode();

        if (10501 >= nUID && nUID >= 0)
        {
            nUID += 10501;
        }

		// Forms are created through the message handler by name, with the requested ID as the
		// argument.
		Form_UGUI dlg = GameMessage.MsgHandler.HandleReturn<Form_UGUI>("CreateForm_UGUI", windowID);

        if (dlg != null)
        {
            formList.Add(nUID, dlg);

            // Unlike in LoadForm, WindowID and Original_ID are set only after InitializeForm, so
            // InitializeComponent and SetComponent see their defaults.
            dlg.InitializeForm();

            if (dlg.Panel == null)
            {
                dlg = null;
                return null;
            }

            dlg.WindowID = nUID;
			dlg.Original_ID = windowID;
            dlg.OnLoad();

            // load만 하고 보여줄 땐 해당 백앤드 명령이 필요함
            if (GameMessage.MsgHandler.Handle("IsNPCTalkState"))
            {
                // While the handler reports that state, the form is loaded hidden and queued in
                // reserveShowForm instead of being shown.
                AddReserveShowForm(nUID);
                dlg.Panel.SetActive(false);
            }

            // Group forms join the depth list but fire no loaded events.
            formDepth.Add(nUID);
        }
        else
        {
            return null;
        }

        return dlg;
    }

    //=============================================================================================================
    // UI 그룹을 불러오지 않는 경우 
    //=============================================================================================================
    public Form_UGUI LoadForm(G_ID_UGUI windowID)
    {
        // Blocking matches the requested ID, before any override replaces it.
        if (m_blockedForms.Contains(windowID))
        {
            return null;
        }

        windowID = PopLoadFormOverride(windowID);

        int nWindowID = (int)windowID;
        // An already loaded form is returned as it is; one kept alive by ShowHide is shown again
        // first.
        if (formList.ContainsKey(nWindowID))
        {
            if (formList[nWindowID].ShowHide == true)
            {
                formList[nWindowID].Show();
            }

            return formList[nWindowID];
        }
				
        Crittercism.LeaveBreadcrumb("Attempt UGUI LoadForm: " + windowID.ToString());
        Form_UGUI dlg = GameMessage.MsgHandler.HandleReturn<Form_UGUI>("CreateForm_UGUI", windowID);

        if (dlg != null)
        {
            // Registered before InitializeForm, so the form is already in formList while it builds
            // its panel.
            formList.Add((int)windowID, dlg);

            dlg.WindowID = (int)windowID;
			dlg.Original_ID = windowID;
            dlg.InitializeForm();

            if (dlg.Panel == null)
            {
                dlg = null;
                return null;
            }

            dlg.OnLoad();

            // Appended last, so a newly loaded form counts as the newest in depth order.
            formDepth.Add((int)windowID);

            if (m_formLoadedEvents.ContainsKey(windowID))
            {
                m_formLoadedEvents[windowID].Invoke();
            }

            if (m_formLoadedEvents.ContainsKey(G_ID_UGUI.NONE))
            {
                m_formLoadedEvents[G_ID_UGUI.NONE].Invoke();
            }
        }
        else
        {
            return null;
        }

        return dlg;
    }

    //=============================================================================================================
    public bool IsShow(G_ID_UGUI windowID)
    {
        int nWindowID = (int)windowID;

        if (formList.ContainsKey(nWindowID))
        {
            // Tests activeSelf only, so a form inside a disabled layer still counts as shown.
            if (formList[nWindowID].Panel.activeSelf == true)
            {
                return true;
            }
            return false;
        }

        return false;
    }

	public Form_UGUI GetForm(G_ID_UGUI windowID)
	{
		int nWindowID = (int)windowID;

		if (formList.ContainsKey(nWindowID))
		{
			return formList[nWindowID];
		}

		return null;
	}

    //=============================================================================================================
    public bool IsOnTop(G_ID_UGUI windowID, bool sameLayer = false)
    {
        // Rank is layer * 1000 + depth position, so a higher layer outranks any position while the
        // depth list has fewer than 1000 entries. For example, layer 2 at position 3 gives 2003,
        // which is above layer 1 at position 10 (1010).
        int maxIndex = int.MinValue;
        int maxLayer = int.MinValue;
        for (int i = 0; i < formDepth.Count; i++)
        {
            if ((int)windowID == formDepth[i])
            {
                Form_UGUI form = GetForm(windowID);

                // An inactive form is never on top.
                if (!form.Panel.activeSelf)
                {
                    return false;
                }

                maxLayer = (int)form.GetLayer();
                maxIndex = maxLayer * 1000 + i;
                break;
            }
        }

        // Still int.MinValue here means the ID is not in the depth list.
        if (maxLayer == int.MinValue)
        {
            return false;
        }

        for (int i = 0; i < formDepth.Count; i++)
        {
            Form_UGUI form = GetForm((G_ID_UGUI)formDepth[i]);
            if (!form.Panel.activeSelf)
            {
                continue;
            }

            int index = int.MinValue;
            int curLayer = (int)form.GetLayer();
            // With sameLayer, forms in other layers keep int.MinValue and cannot outrank the
            // target; the target itself ties with maxIndex, which is not greater.
            if (!sameLayer || maxLayer == curLayer)
            {
                index = curLayer * 1000 + i;
            }
            if (index > maxIndex)
            {
                return false;
            }
        }

        return true;
    }

	public Form_UGUI GetTopFormFromLayer(FormLayer_UGUI[] layers, bool hasToBeActive)
	{
		// Walks from the newest form backward and returns the first one in any listed layer,
		// requiring an active panel only when hasToBeActive is set.
		for (int i = formDepth.Count-1; i >= 0; i--)
		{
			int formKey = formDepth[i];
			Form_UGUI form = GetForm((G_ID_UGUI)formKey);
	        
			foreach (FormLayer_UGUI layer in layers)
            {
	            if (form.GetLayer() == layer)
	            {
	                if (!hasToBeActive || form.Panel.activeSelf == true)
	                {
	                    return form;
	                }
	            }
            }
		}
	        
		return null;
	}

	public Form_UGUI GetTopFormFromLayer(FormLayer_UGUI layer, bool hasToBeActive)
	{
		FormLayer_UGUI[] layers = new FormLayer_UGUI[]
        {
			layer
		};
				
		return GetTopFormFromLayer(layers, hasToBeActive);
	}

	//
	public GameObject CreateUIFromResource(string resourcePath, FormLayer_UGUI layer = FormLayer_UGUI.MAIN)
	{
		// The panel is parented under the layer but not registered as a form, so the manager
		// neither updates nor closes it.
		GameObject panel = GameObject.Instantiate(Resources.Load(resourcePath)) as GameObject;
		GameObject layerObj = GetLayerObj(layer);
		
		panel.transform.SetParent(layerObj.transform, false);

		return panel;
	}

	public GameObject GetLayerObj(FormLayer_UGUI layer)
	{
		// Layers are created on first request; the canvas is found by its object name.
		if (m_layers[(int)layer] == null)
		{
			GameObject canvasObj = GameObject.Find("UGUI Canvas");
			if (canvasObj == null)
			{
				Debug.LogError("FormsManager_UGUI: No UGUI Canvas");
				return null;
			}

			m_layers[(int)layer] = new GameObject(layer.ToString());
			
			// Stretches the layer to fill the canvas with zero offsets.
			RectTransform rect = m_layers[(int)layer].AddComponent<RectTransform>();
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.offsetMin = Vector2.zero;
			rect.offsetMax = Vector2.zero;
			m_layers[(int)layer].layer = LayerMask.NameToLayer("UI");
			
			m_layers[(int)layer].transform.SetParent(canvasObj.transform, false);
			
			// Find the last created layer before this one and move our new layer below it
			int targetSibling = 7;
			// UGUI draws later siblings on top. The new layer takes the sibling index of the
			// nearest existing layer with a higher value, which pushes that layer and the ones
			// after it up, so layers draw in enum order. With layers 2 and 5 present, a new layer
			// 3 goes just before 5. With no higher layer, it stays last, where SetParent put it.
			for (int i = 0; i < 7; i++)
			{
				if (m_layers[i] != null && i > (int)layer)
				{
					targetSibling = m_layers[i].transform.GetSiblingIndex();
					break;
				}
			}
			if (targetSibling != 7)
			{
				m_layers[(int)layer].transform.SetSiblingIndex(targetSibling);
			}
		}
		return m_layers[(int)layer];
	}

	public void EnableLayer(FormLayer_UGUI layer, bool isEnabled)
	{
		// A layer that has not been created yet is left alone.
		if (m_layers[(int)layer] != null)
		{
			m_layers[(int)layer].SetActive(isEnabled);
		}
	}

    //=============================================================================================================
    public void ShowHide(G_ID_UGUI windowID)
    {
        // Acts only when the form is not loaded: it then loads and shows it. A form that is
        // already loaded is left unchanged, whether shown or hidden.
        Form_UGUI dlg = GetForm(windowID);
        if (dlg == null)
        {
            dlg = LoadForm(windowID);
            if (dlg != null)
            {
                dlg.Show();
            }
        }
    }
    public void Show(G_ID_UGUI windowID)
    {
        int nWindowID = (int)windowID;
        if ( formList.ContainsKey(nWindowID) )
            formList[nWindowID].Show();
    }
    public void Hide(G_ID_UGUI windowID)
    {
        int nWindowID = (int)windowID;
        if ( formList.ContainsKey(nWindowID) )
        {
            Form_UGUI targetDlg = formList[nWindowID];
            // Hide also restores any camera viewport changed by MoveCamera.
            targetDlg.Hide();
        }
    }

    public void SendToFront(GameObject panel)
    {
        panel.transform.SetAsLastSibling();
    }

    //=============================================================================================================
    // 모든 창 끄기
    public void CloseAll(bool isSceneChange = false)
    {
        // Keys are gathered first because CloseForm removes entries from formList, and changing a
        // Dictionary while enumerating it throws.
        List<int> forms = new List<int>();
		foreach (KeyValuePair<int, Form_UGUI> kv in formList)
		{
            if (isSceneChange == true && null != kv.Value && false == kv.Value.ChangeSceneDestroy)
            {
                continue;
            }

            forms.Add(kv.Key);
		}

        foreach (int key in forms)
        {
            CloseForm(key);
        }
    }

    //=============================================================================================================
    // 지정한 창을 제외한 모든 창 끄기 // 무언가 변경될 때 사용하는 함수입니다.(Home->특정던전 or Home->Scene)
    public void CloseAllExcept(G_ID_UGUI windowID, bool isSceneChange = false)
    {
        // When windowID is one of the two loading dialogs, the entries keyed 6 and 7 are both kept
        // instead of just windowID.
        bool isInitDlg = (windowID == G_ID_UGUI.DLG_INITIALIZING_PAGE || G_ID_UGUI.DLG_LOADINGPAGE == windowID);

        List<int> forms = new List<int>();
        foreach (KeyValuePair<int, Form_UGUI> kv in formList)
        {
            // DLG_INITIALIZING_PAGE와 DLG_LOADINGPAGE를 예외로 돌아가도록 수정
            if (isInitDlg)
            {
                if (kv.Key == 7 || kv.Key == 6)
                {
                    continue;
                }
            }
            else
            {
                if (kv.Key == (int)windowID)
                {
                    continue;
                }
            }

            if (isSceneChange == true && null != kv.Value && false == kv.Value.ChangeSceneDestroy)
            {
                continue;
            }

            forms.Add(kv.Key);
        }

        foreach (int key in forms)
        {
            CloseForm(key);
        }
    }

    /// <summary>
    /// Closes every form listed after formAfterId in depth order, skipping those in ignoreList;
    /// does nothing when formAfterId is not in the list.
    /// </summary>
    public void CloseAllAfter(G_ID_UGUI formAfterId, G_ID_UGUI[] ignoreList = null)
    {
        int index = -1;
        for (int i = 0; i < formDepth.Count; i++)
        {
            if (formDepth[i] == (int)formAfterId)
            {
                index = i+1;
                break;
            }
        }

        if (index < 0)
        {
            return;
        }

        int formCount = formDepth.Count;
        for (; index < formDepth.Count; index++)
        {
            int key = formDepth[index];
            bool ignore = false;
            if (ignoreList != null)
            {
                foreach (G_ID_UGUI id in ignoreList)
                {
                    if (key == (int)id)
                    {
                        ignore = true;
                        break;
                    }
                }
            }

            if (ignore == true)
            {
                continue;
            }

            CloseForm(key);
            // A real close shortens formDepth and shifts the next entry down to index, so index is
            // stepped back; a ShowHide form is only hidden and stays, so index moves on. With
            // depth A,B,C,D after A, closing B leaves A,C,D and index returns to 1 for C.
            if (formDepth.Count < formCount)
            {
                formCount = formDepth.Count;
                index--;
            }
        }
    }

    //=============================================================================================================
    public void CloseForm(int key)
    {
        if ( !formList.ContainsKey(key) )
        {
            return;
        }

        // WindowID equals the key for forms loaded by either load method, so the removals below
        // hit this entry.
        int nValue = formList[key].WindowID;

		if (formList[key] != null)
		{

		    Crittercism.LeaveBreadcrumb("Attempt UGUI CloseForm: " + ((G_ID_UGUI)nValue).ToString());
		    // ShowHide forms are hidden and stay loaded, and no closed event fires for them.
		    if (formList[key].ShowHide == true)
		    {
		        Hide((G_ID_UGUI)nValue);
		    }
		    else
		    {
		        // OnClose runs before the panel is destroyed, so overrides can still reach their
		        // widgets.
		        formList[key].OnClose();

		        if (formList[key].Panel != null)
		        {
		            UnityEngine.GameObject.Destroy(formList[key].Panel);
		        }

		        // List.Remove drops only the first matching entry of formDepth.
		        formDepth.Remove(nValue);
		        formList.Remove(nValue);

		        // Listeners run after the form has left both collections, so GetForm for this ID
		        // returns null inside them.
		        if (m_formClosedEvents.ContainsKey((G_ID_UGUI)nValue))
		        {
		            m_formClosedEvents[(G_ID_UGUI)nValue].Invoke();
		        }

		        if (m_formClosedEvents.ContainsKey(G_ID_UGUI.NONE))
		        {
		            m_formClosedEvents[G_ID_UGUI.NONE].Invoke();
		        }
		    }
		}
    }

    public void CloseForm(G_ID_UGUI windowID)
    {
        CloseForm((int)windowID);
    }

    //=============================================================================================================
    public void DeleteAll()
    {
        // Closes every form, with no ShowHide exception and no closed events, then empties both
        // collections; the reserve lists are kept.
        foreach(Form_UGUI formUGUI in formList.Values)
        {
            formUGUI.OnClose();

            if(formUGUI.Panel != null)
            {
                // Unity destroys the object at the end of the frame; Panel is nulled so the form
                // no longer refers to it.
                UnityEngine.GameObject.Destroy(formUGUI.Panel);
                formUGUI.Panel = null;
            }
        }

        formList.Clear();

        this.Clear();
    }

    //=============================================================================================================
    // 대기 중인 Form Add
    //=============================================================================================================
    public void AddReserveDeleteForm(int windowID)
    {
        // Queued IDs are closed in LateUpdate.
        reserveDeleteForm.Add(windowID);
    }

    public void AddReserveShowForm(int windowID)
    {
        reserveShowForm.Add(windowID);
    }

    //=============================================================================================================
    public void AddFormLoadedEventListener(G_ID_UGUI formType, UnityEngine.Events.UnityAction callback)
    {
        if (!m_formLoadedEvents.ContainsKey(formType))
        {
            // One UnityEvent per ID, created when its first listener is added.
            m_formLoadedEvents[formType] = new UnityEngine.Events.UnityEvent();
        }

        m_formLoadedEvents[formType].AddListener(callback);
    }

    public void RemoveFormLoadedEventListener(G_ID_UGUI formType, UnityEngine.Events.UnityAction callback)
    {
        if (!m_formLoadedEvents.ContainsKey(formType))
        {
            return;
        }

        m_formLoadedEvents[formType].RemoveListener(callback);
    }

    //=============================================================================================================
    public void AddFormClosedEventListener(G_ID_UGUI formType, UnityEngine.Events.UnityAction callback)
    {
        if (!m_formClosedEvents.ContainsKey(formType))
        {
            m_formClosedEvents[formType] = new UnityEngine.Events.UnityEvent();
        }

        m_formClosedEvents[formType].AddListener(callback);
    }

    public void RemoveFormClosedEventListener(G_ID_UGUI formType, UnityEngine.Events.UnityAction callback)
    {
        if (!m_formClosedEvents.ContainsKey(formType))
        {
            return;
        }

        m_formClosedEvents[formType].RemoveListener(callback);
    }

    //=============================================================================================================
    public void AddFormLoadOverride(G_ID_UGUI fromFormType, G_ID_UGUI toFormType)
    {
        // Replaces any earlier override for the same source.
        m_formLoadOverride[fromFormType] = toFormType;
    }

    public void RemoveFormLoadOverride(G_ID_UGUI fromFormType)
    {
        if (!m_formLoadOverride.ContainsKey(fromFormType))
        {
            return;
        }

        m_formLoadOverride.Remove(fromFormType);
    }

    //========================
    private G_ID_UGUI PopLoadFormOverride(G_ID_UGUI fromFormType)
    {
        if (!m_formLoadOverride.ContainsKey(fromFormType))
        {
            return fromFormType;
        }
        
        // The override applies once, because it is removed as it is read.
        G_ID_UGUI toFormType = m_formLoadOverride[fromFormType];
        RemoveFormLoadOverride(fromFormType);
        return toFormType;
    }

    //=============================================================================================================
    public void AddBlockedForm(G_ID_UGUI formType)
    {
        // Kept free of duplicates, so RemoveBlockedForm, which removes one entry, fully unblocks
        // the form.
        if (!m_blockedForms.Contains(formType))
        {
            m_blockedForms.Add(formType);
        }
    }

    public void RemoveBlockedForm(G_ID_UGUI formType)
    {
        if (m_blockedForms.Contains(formType))
        {
            m_blockedForms.Remove(formType);
        }
    }

    //========================
    public void ClearBlockedForms()
    {
        m_blockedForms.Clear();
    }

    //=============================================================================================================
    // panel -> Form
    //=============================================================================================================
    public Form_UGUI GetFormGUIFromPanel(GameObject panel)
    {
        // Linear search by object reference; returns null for panels not owned by a registered
        // form, such as those from CreateUIFromResource.
        foreach (var kv in formList)
        {
            if (panel == kv.Value.Panel)
            {
                return kv.Value;
            }
        }

        return null;
    }



}   // end of FormsManager_UGUI
