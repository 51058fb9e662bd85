/*
 * Holds two popups. The first shows a defeat message naming the attacker, beside a 3D survivor
 * model that the scene's "Model Viewer" camera renders into a RawImage. SetTaunt writes the text
 * and then builds a root object under a shared canvas. It requests the survivor bundle, and
 * OnLoadedSurvivor copies the load info into MakeUpCharInfo and sets the viewer layer. For the
 * support class, OnLoadedSurvivor first loads a crate, which OnLoadCrate attaches, before
 * Initialize3dModel places the model. The second popup reports a survivor without a weapon, shows
 * where that survivor sits in a squad, and offers to equip a suggested weapon or to remove the
 * survivor from the squad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PROTOCOL;
using PROTOCOL.GAME;
using TsBundle;

public class PVP_TauntDlg_UGUI : Form_UGUI
{
    public PVP_TauntDlg_UGUI()
    {

    }
    
    /// <summary>
    /// Returns the instance created in the field initializer. Nothing in this class reassigns it,
    /// so callbacks write into this one object.
    /// </summary>
    public SurvivorPositioningSetCharInfo MakeUpCharInfo { get { return m_MakeUpCharInfo; } }
	
    public override void InitializeComponent()
    {
		InstantiatePanel("Mobile/DLG_UGUI/PvP/Taunt", FormLayer_UGUI.MAIN2);
		GetCanvasPanel();
    }

    public override void SetComponent()
    {
        Transform[] findComponents = Panel.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < findComponents.Length; ++i)
        {
            switch(findComponents[i].name)
            {
                case "x_button":
                    m_btnClose = findComponents[i].GetComponent<Button>();
                    break;
	            case "Blackfade":
	                m_btnBlackfade = findComponents[i].GetComponent<Button>();
	                break;
				case "img_viewer":
					m_goViewer = findComponents[i].gameObject;
					break;

				case "txt_desc":
					m_txtDefeatDesc = findComponents[i].GetComponent<Text>();
					break;

				case "label_tap":
					m_txtTapToContinue = findComponents[i].GetComponent<Text>();
					break;
			}
        }

		//탭해서 넘어가기 텍스트 설정
		m_txtTapToContinue.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99501");
		
        //확인 버튼
        m_btnClose.onClick.AddListener(Close);

		// Tapping the dark backdrop closes the dialog, the same as the close button.
		m_btnBlackfade.onClick.AddListener(Close);

		//3D viewer 를 찾는다.
		m_goModelViewer = GameObject.Find("Model Viewer");

		// Each step of the chain is checked. If any part is missing, the RawImage keeps its
		// current texture, and the viewer is activated only when the RawImage exists.
		if (m_goViewer != null && m_goModelViewer != null)
		{
			RawImage imageComponent = m_goViewer.GetComponent<RawImage>();
			if (imageComponent != null)
			{
				m_goModelViewer.SetActive(true);
				Camera viewerCam = m_goModelViewer.GetComponentInChildren<Camera>();
				if (viewerCam != null)
				{
					RenderTexture rt = viewerCam.targetTexture;
					if (rt != null)
					{
						imageComponent.texture = rt;
					}
				}
			}
		}
    }


	public override void OnClose()
	{
		base.OnClose();
	}
	
	public override void Update()
	{
		base.Update();

		UpdateAttackAnimation();
	}

	void UpdateAttackAnimation()
	{
	}

	//캔버스 패널을 만드는 곳!
	public GameObject GetCanvasPanel()
	{
		// Unity adds "(Clone)" to the names of instantiated objects, so this finds a canvas that
		// an earlier call created and reuses it instead of making a second one.
		if (m_panelCanvas == null)
		{
			GameObject goTemp = GameObject.Find("survivor_viewer_canvas(Clone)");
			if (goTemp != null)
			{
				m_panelCanvas = goTemp;
			}
			else
			{
				m_panelCanvas = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Mobile/DLG_UGUI/Soldier/survivor_viewer_canvas"));
				m_panelCanvas.SetActive(true);
			}
		}
		
		return m_panelCanvas;
	}
	
	public void SetTaunt(string attackerName, int nCharKind, byte nSolGrade, int nWeaponItemUnique)
	{
		//설명부에 상대방 이름을 적는다.
		string txtDefeatDesc = string.Empty;
		// Puts the attacker's name in place of the "AttackerName" parameter in the interface text,
		// and writes the result into txtDefeatDesc.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref txtDefeatDesc, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99500"), "AttackerName", attackerName);
		m_txtDefeatDesc.text = txtDefeatDesc;

		SetTauntSurvivor(nCharKind, nSolGrade, nWeaponItemUnique);
	}
	
	void SetTauntSurvivor(int nCharKind, byte nSolGrade, int nWeaponItemUnique)
	{
		NrCharKindInfo kChar = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(nCharKind);
		
		//모델 표시할 Root GameObject를 가져온다
		if (m_goSoldierBatchCharRoot == null && GameObject.Find("SoldierBatchCharRoot") != null)
		{
			var goSoldierBatchCharHolder = GameObject.Find("SoldierBatchCharRoot").transform;
			if(goSoldierBatchCharHolder != null)
			{
				m_goSoldierBatchCharRoot = goSoldierBatchCharHolder.gameObject;
				m_goSoldierBatchCharRoot.transform.localPosition = Vector3.zero;
				m_goSoldierBatchCharRoot.transform.localRotation = Quaternion.identity;
				m_goSoldierBatchCharRoot.transform.localScale = Vector3.one;
				m_goSoldierBatchCharRoot.transform.parent = GetCanvasPanel().transform;
			}
		}
		if (m_goSoldierBatchCharRoot == null)
		{
			m_goSoldierBatchCharRoot = new GameObject("SoldierBatchCharRoot");
			// A new GameObject has no parent, so these local values are also world values.
			// Assigning the parent afterwards keeps that world pose.
			m_goSoldierBatchCharRoot.transform.localPosition = Vector3.zero;
			m_goSoldierBatchCharRoot.transform.localRotation = Quaternion.identity;
			m_goSoldierBatchCharRoot.transform.localScale = Vector3.one;
			m_goSoldierBatchCharRoot.transform.parent = GetCanvasPanel().transform;
			m_goSoldierBatchCharRoot.layer = LayerMask.NameToLayer("SURVIVOR_VIEWER");
			NkUtil.SetAllChildLayer(m_goSoldierBatchCharRoot, LayerMask.NameToLayer("SURVIVOR_VIEWER"));
		}
		
		//모델 불러오기
		MakeCharFromUI(kChar.GetCharKind(), nSolGrade);
	}

	//생성
	public void MakeCharFromUI(int nCharKind, byte nSolGrade)
	{
		//...........캐쉬해논 캐릭터가 있다면 지우고 다시 만든다.
		if (m_goSoldierBatchCharRoot != null)
		{
			UnityEngine.Object.Destroy(m_goSoldierBatchCharRoot);
		}
		
		// This replacement root is not given the viewer layer. The loaded model gets the layer
		// later, in OnLoadedSurvivor.
		m_goSoldierBatchCharRoot = new GameObject("SoldierBatchCharRoot");
		m_goSoldierBatchCharRoot.transform.parent = GetCanvasPanel().transform;

		NrCharKindInfo pCharKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(nCharKind);
		if (pCharKindInfo != null)
		{
			string str = string.Empty;
			// The attribute check picks the bundle folder: "Char/Player/" when the attribute is
			// set, "characters/" otherwise.
			if (pCharKindInfo.IsATB(1L))
			{
				str = "Char/Player/" + pCharKindInfo.GetBundlePath();
			}
			else
			{
				str = "characters/" + pCharKindInfo.GetBundlePath();
			}

			// The table scale is divided by ten. For example, 10 gives 1.0 and 25 gives 2.5; the
			// multiply by 1.0 leaves the value unchanged.
			float fScale = pCharKindInfo.GetScale() / 10.0f;
			fScale *= 1.0f;
			// The holder is named after the kind number, so kind 305 gives an object named "305".
			GameObject pCharObject = new GameObject(nCharKind.ToString());
			pCharObject.transform.parent = m_goSoldierBatchCharRoot.transform;
			pCharObject.transform.localScale = new Vector3(fScale, fScale, fScale);
			
			// These values are passed to the loader and come back in the callback, where they are
			// copied into MakeUpCharInfo.
			SurvivorPositioningSetCharInfo kSetCharInfo = new SurvivorPositioningSetCharInfo();
			kSetCharInfo.m_goCharRoot = pCharObject;
			kSetCharInfo.m_SolID = 0;
			kSetCharInfo.m_CharKind = nCharKind;
			kSetCharInfo.m_SolGrade = nSolGrade;
			kSetCharInfo.m_FriendPersonID = 0;
			kSetCharInfo.m_FriendCharKind = 0;
			
			//로드
			str = str.ToLower(); // ios에서는 file system의 경로가 소문자여야 한다.
			// OnLoadedSurvivor runs when the load finishes and receives kSetCharInfo back.
			SurvivorHelper.RequestLoadSurvivorByCharKind(
				str,
				kSetCharInfo,
				new SurvivorHelper.funcLoadSurvivorCallBack(this.OnLoadedSurvivor));
		}
	}

	private void OnLoadedSurvivor(GameObject loadedSurvivorObj, SurvivorPositioningSetCharInfo batchSetCharInfo)
	{
		// A failed load returns here, so the model is never positioned and m_goTauntSurvivor keeps
		// its previous value.
		if (loadedSurvivorObj == null)
			return;

		MakeUpCharInfo.m_SolID = batchSetCharInfo.m_SolID;
		MakeUpCharInfo.m_CharKind = batchSetCharInfo.m_CharKind;
		MakeUpCharInfo.m_SolGrade = batchSetCharInfo.m_SolGrade;
		MakeUpCharInfo.m_FriendPersonID = batchSetCharInfo.m_FriendPersonID;
		MakeUpCharInfo.m_FriendCharKind = batchSetCharInfo.m_FriendCharKind;
		// m_nObjectid is not set before the request, so its value comes from the loader's copy of
		// the info.
		MakeUpCharInfo.m_nObjectid = batchSetCharInfo.m_nObjectid;
		loadedSurvivorObj.layer = LayerMask.NameToLayer("SURVIVOR_VIEWER");
		NkUtil.SetAllChildLayer(loadedSurvivorObj, LayerMask.NameToLayer("SURVIVOR_VIEWER"));

		NrCharKindInfo kChar = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(batchSetCharInfo.m_CharKind);

        // For the support class, placement waits for the crate bundle. Initialize3dModel is called
        // from OnLoadCrate, so a failed crate load leaves the survivor unplaced.
        if(kChar.GetCHARKIND_CLASSINFO().CLASSCODE == "CLS_GZ_SUPPORT")
        {

            string strCrateObjectName = string.Empty;
            strCrateObjectName = "Char/Item/gz_crate/crate_mobile";

            NrTSingleton<NkBundleCallBack>.Instance.RequestBundleCallBackRunTime(
                strCrateObjectName,                             // Bundle 파일 경로
                NkBundleCallBack.NPCBundleStackName,            // Bundle 로드의 성격
                new NkBundleParam.funcParamBundleCallBack(OnLoadCrate), // 콜백 함수
                loadedSurvivorObj,                              // Bundle의 오브젝트 인자
                true);                                              // 동기 로드 여부
        }
        else
        {
            Initialize3dModel(loadedSurvivorObj);
        }
	}

    void OnLoadCrate(ref TsBundle.IDownloadedItem wItem, object obj)
    {
        GameObject objSurvivor = obj as GameObject;
        if (objSurvivor == null)
            return;

        GameObject objCrate = wItem.mainAsset as GameObject;
        if (objCrate == null)
            return;

        // 해골 상자의 Instance를 생성하여 캐릭터에 붙인다
        GameObject newObjCrate = UnityEngine.Object.Instantiate(objCrate) as GameObject;

		newObjCrate.layer = LayerMask.NameToLayer("SURVIVOR_VIEWER");
		NkUtil.SetAllChildLayer(newObjCrate, LayerMask.NameToLayer("SURVIVOR_VIEWER"));

		// The shader conversion runs only in the editor when the target platform is mobile.
		if(TsPlatform.IsMobile && TsPlatform.IsEditor)
		{
			NrTSingleton<NkClientLogic>.Instance.SetEditorShaderConvert(ref newObjCrate);
		}

        // The crate becomes a child of the survivor and copies the survivor's local rotation, so
        // CubeOffset and CubeScale apply in the survivor's local space.
        Transform tParent = objSurvivor.transform;
        Quaternion qt = objSurvivor.transform.localRotation;

        newObjCrate.transform.parent = tParent;
        newObjCrate.transform.localPosition = CubeOffset;
        newObjCrate.transform.localRotation = qt;
        newObjCrate.transform.localScale = CubeScale;

        Initialize3dModel(objSurvivor);

    }

	// 모델 셋팅
	public void Initialize3dModel(GameObject goRoot)
	{
		// Searches from the model's parent, so a component on the model or on a sibling counts.
		// Only the first active one found is disabled.
		TsPositionFollowerTerrain tsTerrain = goRoot.transform.parent.gameObject.GetComponentInChildren<TsPositionFollowerTerrain>();
		if (tsTerrain != null)
		{
			tsTerrain.enabled = false;
		}

		if (MakeUpCharInfo != null)
		{
            
            NrCharKindInfo kChar = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(MakeUpCharInfo.m_CharKind);
            if (kChar.GetCHARKIND_CLASSINFO().CLASSCODE == "CLS_GZ_SUPPORT")
            {
                // Both positions are world positions. Support-class models are placed 90 units
                // higher than the others.
                goRoot.transform.position = new Vector3(0.0f, -115f, 400.0f);
            }
            else
            {
			    goRoot.transform.position = new Vector3(0.0f, -205f, 400.0f);
            }
			
			// The model is turned 180 degrees about Y and scaled 160 times on every axis.
			goRoot.transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			goRoot.transform.localScale = new Vector3(160.0f, 160.0f, 160.0f);
		}

		m_goTauntSurvivor = goRoot;
	}

    #region Fields
    //닫기 버튼
    Button m_btnClose;
	Button m_btnBlackfade;

	Text m_txtDefeatDesc;
	Text m_txtTapToContinue;

	GameObject m_goViewer;
	GameObject m_goModelViewer;

	GameObject m_panelCanvas;
	SurvivorPositioningSetCharInfo m_MakeUpCharInfo = new SurvivorPositioningSetCharInfo();

	GameObject m_goTauntSurvivor;		//케릭터 오브젝트
	GameObject m_goSoldierBatchCharRoot;//슬리에 케릭터 담는 곳
	

	/// <summary>
	/// Local offset and uniform scale of the crate under the survivor; OnLoadCrate uses them.
	/// </summary>
	readonly Vector3 CubeOffset = new Vector3(0f, -0.296f, -0.295f);
	readonly Vector3 CubeScale = new Vector3(0.6060793f, 0.6060793f, 0.6060793f);

    /// <summary>
    /// Returns the item's own animation name when it is set. A missing item or an empty name falls
    /// back to "Attack1".
    /// </summary>
    string GetWeaponAnimationName(int weaponItemUnique)
    {
        string strAnimationName = "Attack1";
        ITEMINFO weaponInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(weaponItemUnique);
        if (weaponInfo != null)
        {
            if (weaponInfo.m_strAnimationName.Length > 0)
            {
                return weaponInfo.m_strAnimationName;
            }
        }

        return strAnimationName;
    }

	#endregion
}




/// <summary>
/// Popup for a squad survivor that has no weapon equipped. SetUnequippedInfo stores the survivor ID
/// and the suggested weapon; the two buttons then act on those stored values.
/// </summary>
public class PVP_UnequippedSurvivorDlg_UGUI : Form_UGUI
{
	//Fields
	Button m_btnAutoEquip;
	Button m_btnKickFromSquad;
	
	Text m_txtHeader;
	Text m_txtBody;
	Text m_txtSurvivorName;
	Text m_txtWeaponName;
	
	/// <summary>
	/// Both values stay 0 and null until SetUnequippedInfo runs.
	/// </summary>
	long m_unequippedSolID = 0;
	GAME.ITEM m_suggestedWeapon = null;
	
	/// <summary>
	/// Loaded from the prefab's "Sprites" object during SetComponent and used later to set the
	/// survivor icon.
	/// </summary>
	SpriteManager m_spriteManager = new SpriteManager();
	GameObject m_gobIconSurvivor;
	GameObject m_gobIconWeapon;
	
	
	
	public PVP_UnequippedSurvivorDlg_UGUI()
	{
		
	}
	
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI_NEW/Messages/Pop Up No Weapon", FormLayer_UGUI.MAIN);
	}
	
	public override void SetComponent()
	{
		Transform[] findComponents = Panel.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < findComponents.Length; ++i)
		{
			switch(findComponents[i].name)
			{
			case "BTN_auto":
				m_btnAutoEquip = findComponents[i].GetComponent<Button>();
				break;
			case "BTN_kick":
				m_btnKickFromSquad = findComponents[i].GetComponent<Button>();
				break;
			case "txt_header":
				m_txtHeader = findComponents[i].GetComponent<Text>();
				break;
			case "txt_body":
				m_txtBody = findComponents[i].GetComponent<Text>();
				break;
			case "lbl_survivor":
				m_txtSurvivorName = findComponents[i].GetComponent<Text>();
				break;
			case "lbl_weapon":
				m_txtWeaponName = findComponents[i].GetComponent<Text>();
				break;
			case "Sprites":
				m_spriteManager.LoadSprites(findComponents[i].gameObject);
				break;
			case "survivor":
				m_gobIconSurvivor = findComponents[i].gameObject;
				break;
			case "weapon":
				m_gobIconWeapon = findComponents[i].gameObject;
				break;
			}
		}
		
		
		m_btnAutoEquip.onClick.AddListener(OnClickAutoEquip);
		
		m_btnKickFromSquad.onClick.AddListener(OnClickKickFromSquad);
		
		// The header text is fixed and set once; SetUnequippedInfo fills only the body and the
		// labels.
		m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("430");
	}
	
	public void SetUnequippedInfo(long unequippedSolID, GAME.ITEM suggestedWeapon)
	{
		m_unequippedSolID = unequippedSolID;
		m_suggestedWeapon = suggestedWeapon;
		
		NkSoldierInfo unequippedSurvivor = InfiBattleCommon.GetSoldierInfoFromSolID(unequippedSolID);
		if(unequippedSurvivor != null)
		{
			NrCharKindInfo equippedCharInfo = unequippedSurvivor.GetCharKindInfo();
			if(equippedCharInfo != null)
			{
				//어디에서 탈장 당한걸까
				int nSquadIndex = 0;
				bool bIsAttack = false;
				bool bIsDefense = false;
				bool bIsPVPDefense = false;
				// Fills the three squad flags and the squad index through its ref arguments.
				InfiBattleCommon.GetSurvivorSquadInfo(unequippedSurvivor, ref bIsAttack, ref bIsDefense, ref bIsPVPDefense, ref nSquadIndex);
				
				if(nSquadIndex == 0)
				{
					//장착해제 된게 아니라! 애초에 장착하질 않았다!!!!! 잘못된 PopUp이다....
					Close();
				}
				
				string strSolName = string.Empty;
				
				CHARKIND_INFO kNewCharKindInfo = equippedCharInfo.GetCHARKIND_INFO();
				string txtSolName = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(kNewCharKindInfo.TEXTKEY_NAME);
				
				// With an index of 1, the squad name goes into the message, checking the flags in
				// order: attack, then defense, then PvP defense. If no flag is set, an empty name
				// is inserted. Any other index uses a fixed text.
				if (nSquadIndex == 1)
				{
					string squadName = string.Empty;
					if (bIsAttack == true)
					{
						//공격대
						squadName = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99452");						
					}
					else if (bIsDefense == true)
					{
						//특수정찰대
						squadName = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99451");						
					}
					else if (bIsPVPDefense == true)
					{
						//방어대
						squadName = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99450");						
					}

					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strSolName, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99455"), "SquadName", squadName);
				}
				else
				{
					//분대가 여러개 있는 경우
					strSolName = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99456");
				}
				
				m_txtBody.text = strSolName;
				
				m_txtSurvivorName.text = txtSolName;
				// Looks up the suggested weapon's item info to get its text key, so
				// suggestedWeapon must not be null here.
				string itemTextKey = NrTSingleton<ItemManager>.Instance.GetItemInfo(suggestedWeapon.m_nItemUnique).m_strTextKey;
				m_txtWeaponName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromItem(itemTextKey);
				
				m_spriteManager.SetSurvivorIcon(unequippedSurvivor, m_gobIconSurvivor);
			}
		}
	}
	
	void OnClickAutoEquip()
	{
		// Fetches the soldier again by the stored ID at click time.
		NkSoldierInfo unequippedSolInfo = InfiBattleCommon.GetSoldierInfoFromSolID(m_unequippedSolID);
		Protocol_Item.Send_InvenEquip_EquipSol(m_suggestedWeapon , unequippedSolInfo);

		Close();
	}
	
	void OnClickKickFromSquad()
	{
		// Sends the removal request for the stored ID and closes at once, without waiting for a
		// reply.
		GS_SOLDIER_KICK_FROM_SQUADS_REQ request = new GS_SOLDIER_KICK_FROM_SQUADS_REQ();
		request.i64SolID = m_unequippedSolID;
		PROTOCOL.SendPacket.GetInstance().SendObject(GAME.ID.eGAME_PACKET_ID.GP_SOLDIER_KICK_FROM_SQUADS_REQ, request);
		
		Close();
	}
}
