/*
 * Shows a purchase-complete dialog from the shop. ShopPurchaseCompleteDlg_Controls holds the
 * references of the prefab's controls. InitializeComponent loads the prefab and fetches that
 * component. SetComponent fills in fixed shop texts and starts the animation. SetItemInfo stores
 * the bought item. Refresh then picks a random unlocked soldier, shows its portrait and picks a
 * dialogue line keyed by purchase type and soldier kind. Closing the dialog refreshes the main
 * shop dialog and closes the bundle confirm dialog if either is open.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Sits on the prefab's root, and its public fields are read directly by the dialog below.
/// </summary>
public class ShopPurchaseCompleteDlg_Controls : MonoBehaviour
{
    public Animator	m_animMain;

    public Button m_btnClose;
    
    public Text m_lblHeader1;
    public Text m_lblHeader2;
    public Text m_lblVIPPointsEarned;

    public Text m_txtVIPPointsEarned;

    public GameObject m_goDialoguePortrait;
    public Text m_txtDialogueMessage;

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}

public class ShopPurchaseCompleteDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// These are written as leading digits of a shop text key, not added as numbers.
	/// </summary>
	const int PREFIX_FOR_HARD_CURRENCY_PURCHASE		= 9;
	const int PREFIX_FOR_BUNDLE_PURCHASE			= 10;

    ShopPurchaseCompleteDlg_Controls	m_controls;

	ITEM_MALL_ITEM	m_purchasedItem;

	public override void InitializeComponent ()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

        InstantiatePanel ("Mobile/GUI/Shop/Shop_Complete", FormLayer_UGUI.MAIN);
        // The panel root must carry this component, because SetComponent and Refresh use
        // m_controls without a null check.
        m_controls = Panel.GetComponent<ShopPurchaseCompleteDlg_Controls> ();
	}

	public override void SetComponent ()
    {
        m_controls.m_btnClose.onClick.AddListener (OnClickClose);

        m_controls.m_lblHeader1.text		= NrTSingleton<NrTextMgr>.Instance.GetTextFromShop ("90000");
        m_controls.m_lblHeader2.text		= NrTSingleton<NrTextMgr>.Instance.GetTextFromShop ("90001");
        m_controls.m_lblVIPPointsEarned.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop ("90002");

		// The close button's label is its child named "btn_txt".
		var textClose		= m_controls.m_btnClose.transform.Find ("btn_txt").GetComponent<Text>();
		textClose.text		= NrTSingleton<NrTextMgr>.Instance.GetTextFromShop ("90003");
		m_controls.m_txtDialogueMessage.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop ("90004");

		m_controls.m_animMain.Play ("purchase_complete");
	}

    public override void OnClose()
    {
        Shop_Main_Dlg_UGUI shopMainDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm (G_ID_UGUI.SHOP_MAIN_DLG) as Shop_Main_Dlg_UGUI;
        if (shopMainDlg != null)
        {
            shopMainDlg.RefreshShop();
        }

        Shop_Confirm_Purchase_Bundle_UGUI	confirmPurchaseBundleDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm (G_ID_UGUI.SHOP_CONFIRM_PURCHASE_BUNDLE_DLG) as Shop_Confirm_Purchase_Bundle_UGUI;
        if (confirmPurchaseBundleDlg != null)
        {
            confirmPurchaseBundleDlg.Close();
        }

        base.OnClose();
    }

	void OnClickClose()
	{
        Close ();
	}

	/// <summary>
	/// Candidates come from two lists: the master character's soldier list and the ready soldier
	/// list. A soldier qualifies only if it is non-null, has an id above zero and is not locked.
	/// Returns null when no soldier qualifies.
	/// </summary>
	NkSoldierInfo ChooseRandomSoldier()
	{
		List<NkSoldierInfo>	soldierList		= new List<NkSoldierInfo> ();

		NrPersonInfoUser persoInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo (NkGameInfoMgr.eUSER_TYPE.PC_MASTER );
		NrSoldierList	mySoldierList	= persoInfo.GetSoldierList ();
		foreach (NkSoldierInfo soldierInfo in mySoldierList.m_kSolInfo)
		{
			if (soldierInfo != null && soldierInfo.GetSolID () > 0 && soldierInfo.IsLocked () == false)
				soldierList.Add (soldierInfo);
		}

		NkReadySolList	readySolList	= NrTSingleton<NkCharManager>.Instance.GetMyCharInfo ().GetReadySolList ();
		foreach (NkSoldierInfo soldierInfo in readySolList.GetList ().Values)
		{
			if (soldierInfo != null && soldierInfo.GetSolID () > 0 && soldierInfo.IsLocked () == false)
				soldierList.Add (soldierInfo);
		}

		if (soldierList.Count == 0)
			return null;

		// The int overload excludes the upper bound. With 3 candidates, the index is 0, 1 or 2.
		int							randomIndex		= Random.Range (0, soldierList.Count);
		NkSoldierInfo				chosenSoldier	= soldierList [randomIndex];

		return chosenSoldier;
	}

	/// <summary>
	/// Must be called before Refresh, which checks this item to decide whether it is a bundle.
	/// </summary>
	public void SetItemInfo(ITEM_MALL_ITEM purchasedItem)
	{
		m_purchasedItem = purchasedItem;
	}

	public void Refresh()
	{
		NkSoldierInfo	soldierInfo		= ChooseRandomSoldier ();

		// With no candidate, the portrait and the message keep what SetComponent set.
		if (soldierInfo != null)
		{
			ItemTexture_UGUI	texture	= m_controls.m_goDialoguePortrait.GetComponent<ItemTexture_UGUI> (); 
			// Reuses the texture component on repeated Refresh calls and adds one only the first
			// time.
			if (texture == null)
				texture			= m_controls.m_goDialoguePortrait.AddComponent<ItemTexture_UGUI> ();
			
			texture.SetSolImageTexture(UnityForms.eCharImageType.PROFILE, soldierInfo.GetCharKind (), (int)soldierInfo.GetRank (), false, null);

			int						prefix			= PREFIX_FOR_HARD_CURRENCY_PURCHASE;
			if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem (m_purchasedItem))
				prefix				= PREFIX_FOR_BUNDLE_PURCHASE;

			// For soldier kind 123 the key is "10123" for a bundle and "9123" otherwise.
			string					strIndex		= string.Format ("{0}{1}", prefix, soldierInfo.GetCharKind ());
			string					strDialogue		= NrTSingleton<NrTextMgr>.Instance.GetTextFromShop (strIndex);
			// If the key has no text, the default message key is used instead.
			if (strDialogue != string.Empty)
				m_controls.m_txtDialogueMessage.text = strDialogue;
			else
				m_controls.m_txtDialogueMessage.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop ("90004");
		}
	}
}
