/*
 * Shows the result popup for a single gacha pull, which is either an item (weapon) or a soldier
 * (survivor). SetComponent binds child widgets by object name and wires the background and info
 * buttons. A caller then passes an ID to SetGachaResultWpnID or SetGachaResultSolID, which stores
 * it in solID and fills the portrait, name, rank, level and effects for that kind. Update watches
 * the panel's Animator on layer 0 and reveals the tap-to-exit hint once the intro passes 10% of
 * its normalized time. A tap before that point only jumps the animation to its end; a later tap
 * closes the dialog and refreshes the satellite truck's currency text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaSCResultDlg_UGUI : Form_UGUI
{
  /// <summary>
  /// 자원 설정
  /// </summary>
	private Button btnClose;
	private Text txtHeading;
	private Text txtName;
	private Text txtTitle;

	private RawImage imgPortrait;          //  Charater Portrait (일러스트)
	
	private Image imgClass;                //  (soldier card)
	private Image imgRank;                 //  (Soldier card)
	
	private Text txtLevel;                 //  (soldier card)
	
	private GameObject goTapToExit;        //  화면 탭시 다이얼로그 닫기 (페이드 인 -> 표시 완료)
  private Image imgQuality;              //  슬롯 머신의 품질 배경 (weapon card)
  
  private GameObject vfxRank4;            //  VFX 라이트  Rank 4
	/// <summary>
	/// Four effect objects found by name in SetComponent, kept only for rank 4 and up;
	/// DisableVFXByRank hides all of them for lower ranks.
	/// </summary>
	private GameObject[] vfxRank5 = new GameObject[4];//  VFX 라이트  Rank 5
	
  private Image flare;            //  VFX flare
  private Image flare1;           //  VFX flare 1
  private Image flare2;           //  VFX flare 2
  private Image flare3;           //  VFX flare 3
  private Image flare4;           //  VFX flare 4
  private Image flare5;           //  VFX flare 5
  private Image lightbeam1;       //  VFX lightbeam1
  /// <summary>
  /// Loaded once in InitializeComponent and given to each flare image for survivor results only;
  /// weapon results leave the prefab's flare sprites as they are.
  /// </summary>
  private Sprite texFlare;         //  VFX flare sprite
  private Button btnInfo;
	/// <summary>
	/// ID of the shown item or soldier; 0 means none is set, and both populate methods return early
	/// on it.
	/// </summary>
	private long solID;
	private Animator anim;

  public override void InitializeComponent()
  {
	InstantiatePanel("Mobile/DLG_UGUI/Main/Gatcha_result_weapon", FormLayer_UGUI.MAIN);
	
    texFlare = Resources.Load<Sprite>("Mobile/Texture/img_flare");
  }
  
  /// <summary>
  /// Set the component
  /// This function must be overridden if inherited and
  /// will be called every time InitControl_UGUI function is called.
  /// </summary>
  public override void SetComponent()
	{
		anim = Panel.GetComponent<Animator>();
		
		// Passing true includes inactive children, so objects hidden in the prefab are still
		// found; a field whose name has no match stays null.
		foreach (Transform t in Panel.GetComponentsInChildren<Transform>(true))
		{	
			switch (t.name)
			{
				case "background": btnClose = t.GetComponent<Button>(); break;
				case "lbl_youGot": txtHeading = t.GetComponent<Text>(); break;
				case "txt_name": txtName = t.GetComponent<Text>(); break;
				case "txt_title": txtTitle = t.GetComponent<Text>(); break;
				case "portrait": imgPortrait = t.GetComponent<RawImage>(); break;
				case "img_class": imgClass = t.GetComponent<Image>(); break;
				case "img_rank": imgRank = t.GetComponent<Image>(); break;
				case "img_quality" : imgQuality = t.GetComponent<Image>(); break;
				case "txt_lvl": txtLevel = t.GetComponent<Text>(); break;
				case "btn_info": btnInfo = t.GetComponent<Button>(); break;
				case "lightmotes": vfxRank4 = t.gameObject; break;
				case "twinklingmotes" : vfxRank5[0] = t.gameObject; break;
				case "lightbeam 1" : vfxRank5[1] = t.gameObject; break;
				case "lightring" : vfxRank5[2] = t.gameObject; break;
				case "lightmotes 3" : vfxRank5[3] = t.gameObject; break;
				case "flare": flare = t.GetComponent<Image>(); break;
				case "flare 1" : flare1 = t.GetComponent<Image>(); break;
				case "flare 2" : flare2 = t.GetComponent<Image>(); break;
				case "flare 3" : flare3 = t.GetComponent<Image>(); break;
				case "flare 4" : flare4 = t.GetComponent<Image>(); break;
				case "flare 5" : flare5 = t.GetComponent<Image>(); break;
        case "lightbeam1" : lightbeam1 = t.GetComponent<Image>(); break;
				case "Tap_to_exit": goTapToExit = t.gameObject; break;
			}
		}
		
		if (btnClose != null){btnClose.onClick.AddListener(OnSkiporClose);}
		
		if (txtHeading != null){txtHeading.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99017");}

		// The lambda reads solID when clicked, not now, so it uses the ID stored later by
		// SetGachaResultWpnID or SetGachaResultSolID.
		if (btnInfo != null){btnInfo.onClick.AddListener(()=>OnClickInfo(solID));}

		if (goTapToExit != null){goTapToExit.SetActive(false);}
	}

	/// <summary>
	/// 패널 노출 컨트롤
	/// </summary>
	public override void Update()
	{
		base.Update();

		// 0.1 is 10% of the current state's length; from then on every frame re-applies these
		// settings, so the info button ignores parent canvas groups and the tap-to-exit hint
		// shows.
		if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.1f)
		{
			btnInfo.GetComponent<CanvasGroup>().ignoreParentGroups = true;

			if (goTapToExit != null){goTapToExit.SetActive(true);}
		}
	}

	/// <summary>
	/// 닫기 또는 건너뛰기 버튼
	/// </summary>
	public void OnSkiporClose()
	{
		// Example: a tap at normalized time 0.05 does not close but jumps to the end, so the next
		// tap closes; a tap at 0.5 closes and also jumps to the end.
		if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.1f)
		{
			OnClose();
		}

		if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
		{
			anim.Play("gatcha_result", 0, 1.0f);
		}
	}

	/// <summary>
	/// Close the popup and refresh the currency display.
	/// </summary>
	public void OnClose()
	{
		SurvivorSatelliteTruck_UGUI truckForm = (SurvivorSatelliteTruck_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SURVIVORSATELLITETRUCK_DLG);
		
		if(truckForm != null)
		{
		  truckForm.SetCurrencyText();
		}

		Close();
	}
	
  /// <summary>
  /// 서치 결과창 Weapon 설정
  /// </summary>
	public void SetGachaResultWeapon()
	{
		if (solID == 0L)					// 솔져 ID가 없으면...
			return;

		GAME.ITEM charItem = NkUserInventory.GetInstance().GetItemFromItemID(solID);
		if (charItem == null)				// 아이템이 없으면...
			return;

		// VFX 설정
		DisableVFXByRank(charItem.GetRank());
	
		ITEMINFO itemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(charItem.m_nItemUnique);

		if(imgPortrait != null)
		{
			// Adds a new ItemTexture_UGUI to the portrait object on each call, which loads the
			// full illustration for the item's unique ID.
			ItemTexture_UGUI portraitObject = imgPortrait.gameObject.AddComponent<ItemTexture_UGUI>();		
			portraitObject.SetTextureItem(charItem.m_nItemUnique, UnityForms.eCharImageType.FULL);
		}

		if (txtName != null)
			{txtName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromItem(itemInfo.m_strTextKey);}

		if (txtTitle != null)
			{txtTitle.text = string.Empty;}
		
		if (btnInfo != null)
		{
			btnInfo.gameObject.SetActive(false);
		}

		if (imgRank != null)
		{
			// The icon table is zero-based while the rank is not: rank 1 uses index 0 and rank 5
			// uses index 4.
			string strRank = SpriteSheetCommon.rankIconNames[charItem.GetRank()-1];
			imgRank.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(strRank, SpriteSheetManager.SourceFile.GZ_Texture01_2048_mobile);
		}

		if (txtLevel != null)
			{txtLevel.text = charItem.GetLevel().ToString();}
	}
	
  /// <summary>
  /// 서치 결과창 Survivor 설정
  /// </summary>
	public void SetGachaResultSurvivor()
	{
    if (solID == 0L)
      return;

    NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
    if (charPersonInfo == null)
      return;
		
    // The soldier is looked up by solID in the person info fetched above; a null at either step
    // returns without touching the UI.
    NkSoldierInfo charInfo = charPersonInfo.GetSoldierInfoFromSolID(solID);
    if(charInfo == null)
      return;
		
		// VFX 설정
		DisableVFXByRank(charInfo.GetRank());

    // quality
    if (imgQuality != null)	{ imgQuality.gameObject.SetActive(false); }

    // flare
    if(flare != null)
    {
      flare.sprite = texFlare;
    }
    if(flare1 != null)
    {
      flare1.sprite = texFlare;
    }
    if(flare2 != null)
    {
      flare2.sprite = texFlare;
    }
    if(flare3 != null)
    {
      flare3.sprite = texFlare;
    }
    if(flare4 != null)
    {
      flare4.sprite = texFlare;
    }
    if(flare5 != null)
    {
      flare5.sprite = texFlare;
    }
      
    NrCharKindInfo charKindInfo = charInfo.GetCharKindInfo();
		
		if(imgPortrait != null)
		{
			ItemTexture_UGUI portraitObject = imgPortrait.gameObject.AddComponent<ItemTexture_UGUI>();		
			portraitObject.SetSolImageTexture( UnityForms.eCharImageType.FULL, charInfo.GetCharKind(), (int)charInfo.GetRank());
		}
     if (txtName != null)
        { txtName.text = charKindInfo.GetName(); }
		
		// class
		imgClass.sprite = SpriteSheetCommon.GetClassSprite(charKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE);
		
		// rank
		string strRank = SpriteSheetCommon.rankIconNames[charInfo.GetRank()-1];
		imgRank.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(strRank, SpriteSheetManager.SourceFile.GZ_Texture01_2048_mobile);
		
		if (txtLevel != null)
			{txtLevel.text = charInfo.GetLevel().ToString();}
	}

  /// <summary>
  /// VFX 파티클 디스플레이 조정
  /// </summary>
  /// <param name="rank"></param>
	void DisableVFXByRank(int rank)
	{
		if (rank < 4)
		{
			// This only disables, so ranks 4 and up keep every effect as the prefab set it.
			// Example: rank 3 hides the four rank-5 objects but keeps the rank-4 motes; rank 2
			// hides both.
			foreach (GameObject go in vfxRank5)
				{go.SetActive(false);}
		}
		
		if (rank < 3)
		{
			vfxRank4.SetActive(false);
		}
	}
	
	public void SetGachaResultWpnID( long WpnID )
	{
		// solID must be set before populating, because SetGachaResultWeapon reads it and the info
		// button uses it later.
		solID = WpnID;
      SetGachaResultWeapon();
	}
	
	public void SetGachaResultSolID( long SolID )
	{
		solID = SolID;
      SetGachaResultSurvivor();
	}

  public void OnClickInfo(long nSolId)
  {
	// The ID is not used. Like an early tap, the info button jumps the result animation to its
	// final frame.
	anim.Play("gatcha_result", 0, 1.0f);
  }
}
