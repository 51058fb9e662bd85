/*
 * Shows a list of soldiers, lets the player pick one, and hands the pick back through a callback.
 * It has two modes: choosing a captain from the player's own soldiers, or choosing an assist from
 * a list the caller supplies. InitializeComponent loads the panel and its controls, and
 * SetComponent wires the buttons. The caller then uses SetMode, SetCallbacks and one of the
 * SetData overloads. SetData fills m_kSolList and m_kSolSortList, orders the sort list with
 * SortSolList, and SetSoldierList builds one row per entry from a hidden template. Clicking a row
 * fills the detail panel and stores m_selectedSoldier, which the call, purchase or set buttons
 * pass to the selection callback before closing. SetMode must run before SetData, and in ASSIST
 * mode SetData(list, cost) must run before the parameterless SetData, which reads m_captains.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityForms;

/// <summary>
/// The Form_UGUI base drives InitializeComponent, SetComponent and OnClose, and the other public
/// methods configure the dialog from outside.
/// </summary>
public class CaptainSelectorDlg_UGUI : Form_UGUI 
{
    // Definitions

    public delegate void OnCharacterSelectedCallback(NkSoldierInfo selectedCharacter);
    /// <summary>
    /// Raised from OnClose, so it also fires after a selection closes the dialog.
    /// </summary>
    public delegate void OnCloseCharacterSelectorCallback();

    /// <summary>
    /// The mode picks the data source in SetData, the header and footer texts in SetMode, and which
    /// detail panel SelectCharacter fills.
    /// </summary>
    public enum eCAPTAIN_SELECTOR_MODE
    {
        /// <summary>
        /// Lists the player's own soldiers and shows m_goCaptain on selection.
        /// </summary>
        CAPTAIN_SET = 0,
        /// <summary>
        /// Lists the caller's m_captains and shows m_goFooter together with the friend's name on
        /// selection.
        /// </summary>
        ASSIST,
    }

    /// <summary>
    /// OnClickCycleSortType steps through the first four values in declaration order, and
    /// SortSolList and GetSortTypeString each handle those four.
    /// </summary>
    enum eCHARACTER_SELECTOR_SORT_TYPE
    {
        SORT_TYPE_RANK = 0,
        SORT_TYPE_CLASS,
        SORT_TYPE_LEVEL,
        SORT_TYPE_NAME,
        /// <summary>
        /// Not handled by the sort switch, so the list would keep its unsorted order and the label
        /// would read "Sort".
        /// </summary>
        SORT_TYPE_MAX
    }

    // Member Variables

    private List<NkSoldierInfo> m_kSolList = new List<NkSoldierInfo>();
    /// <summary>
    /// The list that is sorted and shown. m_kSolList keeps the same entries in their gathered
    /// order, and both are cleared and refilled on every SetData.
    /// </summary>
    private List<NkSoldierInfo> m_kSolSortList = new List<NkSoldierInfo>();
    /// <summary>
    /// Comes from the panel instantiated in InitializeComponent, so every other member depends on
    /// that method having run first.
    /// </summary>
    private CaptainSelectorDlg_Controls m_controls;
    private eCAPTAIN_SELECTOR_MODE m_mode;
    private OnCharacterSelectedCallback m_onCharacterSelectedCallback;
    private OnCloseCharacterSelectorCallback m_onCloseCharacterSelectorCallback;
    /// <summary>
    /// A value above zero swaps the call button for the purchase button and prints the cost on it,
    /// while zero or less shows the call button.
    /// </summary>
    private int m_nCost = 0;
    /// <summary>
    /// Starts at SORT_TYPE_RANK because that value is 0, the enum default, and it persists across
    /// SetData calls.
    /// </summary>
    private eCHARACTER_SELECTOR_SORT_TYPE m_currentSortType;
    private long m_solIDToSelect = 0;
    /// <summary>
    /// Written only in SelectCharacter, so a click on an empty or zero-ID row leaves the earlier
    /// pick in place.
    /// </summary>
    NkSoldierInfo m_selectedSoldier = null;
    /// <summary>
    /// Holds the caller's list reference rather than a copy, so changes the caller makes to that
    /// list show up the next time SetData runs.
    /// </summary>
    List<NkSoldierInfo> m_captains = null;

    // Methods

    override public void InitializeComponent()
    {
        ShowSceneType = FormsManager.FORM_TYPE_MAIN;

        InstantiatePanel("Mobile/GUI/Battle/Soldier_Assist", FormLayer_UGUI.MAIN);
        m_controls = Panel.GetComponent<CaptainSelectorDlg_Controls>();
    }

    /// <summary>
    /// Three separate buttons all lead to OnClickCallAssist, so whichever is visible sends the same
    /// selection.
    /// </summary>
    override public void SetComponent()
    {
        m_controls.m_btnClose.onClick.AddListener(OnClickClose);
        m_controls.m_btnCycleSortType.onClick.AddListener(OnClickCycleSortType);
        m_controls.m_btnCallAssist.onClick.AddListener(OnClickCallAssist);
        m_controls.m_btnPurchase.onClick.AddListener(OnClickCallAssist);
        m_controls.m_btnSet.onClick.AddListener(OnClickCallAssist);

        // The template is kept inactive and serves only as the source for clones. SetSoldierList
        // skips it when clearing rows.
        m_controls.m_goCharacterTemplate.SetActive(false);
    }

    /// <summary>
    /// Sets only the mode and the texts. The detail panels are switched when a row is clicked, and
    /// the list contents when SetData runs.
    /// </summary>
    public void SetMode(eCAPTAIN_SELECTOR_MODE mode)
    {
        m_mode = mode;
        if (mode == eCAPTAIN_SELECTOR_MODE.CAPTAIN_SET)
        {
            m_controls.m_goFooterText.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203079");
            m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203080");
        }
        else if (mode == eCAPTAIN_SELECTOR_MODE.ASSIST)
        {
            m_controls.m_goFooterText.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203053");
            m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203081");
        }
    }

    /// <summary>
    /// Runs on every close, including the one in OnClickCallAssist, so the close callback always
    /// follows the selection callback.
    /// </summary>
    override public void OnClose()
    {
        if (m_onCloseCharacterSelectorCallback != null)
        {
            m_onCloseCharacterSelectorCallback();
        }
    }

    void OnClickClose()
    {
        Close();
    }

    /// <summary>
    /// A null soldier or a solder ID of 0 counts as no selection. Both detail panels are hidden and
    /// the footer text comes back, but m_selectedSoldier is left as it was.
    /// </summary>
    void OnClickCharacter(NkSoldierInfo soldierInfo)
    {
        if (soldierInfo == null || soldierInfo.GetSolID() == 0)
        {
            m_controls.m_goFooter.SetActive(false);
            m_controls.m_goCaptain.SetActive(false);
            m_controls.m_goFooterText.SetActive(true);
            return;
        }
        m_controls.m_goFooterText.SetActive(false);
        // In each mode only that mode's panel is made visible, and the other mode's panel is
        // hidden.
        if (m_mode == eCAPTAIN_SELECTOR_MODE.ASSIST)
        {
            m_controls.m_goCaptain.SetActive(false);
            m_controls.m_goFooter.SetActive(true);
        }
        else if (m_mode == eCAPTAIN_SELECTOR_MODE.CAPTAIN_SET)
        {
            m_controls.m_goFooter.SetActive(false);
            m_controls.m_goCaptain.SetActive(true);
        }
        // Runs after the panels are visible, so SelectCharacter writes into the panel that is
        // already showing.
        SelectCharacter(soldierInfo);
    }

    /// <summary>
    /// Fills the detail panel for the current mode by finding children through fixed path names. A
    /// renamed child in the prefab makes FindChild return null and the chained GetComponent call
    /// throw.
    /// </summary>
    void SelectCharacter(NkSoldierInfo soldierInfo)
    {
        m_selectedSoldier = soldierInfo;
        GameObject goInfo = null;
        GameObject goPortrait = null;
        if (m_mode == eCAPTAIN_SELECTOR_MODE.ASSIST)
        {
            // The friend name is looked up only in ASSIST mode. If no guild member matches, the
            // text keeps whatever name it showed before.
            NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(soldierInfo.GetFriendPersonID());
            if (member != null)
            {
                m_controls.m_txtFriendName.text = member.GetCharName();
            }

            goInfo = m_controls.m_goSoldierInfo;
            goPortrait = m_controls.m_goSoldierProfile;
        }
        else if (m_mode == eCAPTAIN_SELECTOR_MODE.CAPTAIN_SET)
        {
            goInfo = m_controls.m_goSoldierInfoCaptain;
            goPortrait = m_controls.m_goSoldierProfileCaptain;
        }

        // goInfo and goPortrait are set only for the two known modes, so m_mode must be one of
        // them by this point.
        Text txtName = goInfo.transform.FindChild("character_txt").GetComponent<Text>();
        txtName.text = soldierInfo.GetName().ToUpper();

        Text txtOVR = goInfo.transform.FindChild("ovr_current/ovr_txt").GetComponent<Text>();
        txtOVR.text = soldierInfo.ComputeCombatPower().ToString();

        GAME.eCharRPSType RPSType = soldierInfo.GetRPS();
        Text txtRPS = goInfo.transform.FindChild("rps/rps_txt").GetComponent<Text>();
        txtRPS.text = TextHelper.GetTextFromRPS(RPSType);

        Image imgRPS = goInfo.transform.FindChild("rps/rps_img").GetComponent<Image>();
        imgRPS.sprite = SpriteSheetCommon.GetRPSSprite(RPSType);

        string classCode = soldierInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
        Image imgClass = goInfo.transform.FindChild("class_img").GetComponent<Image>();
        imgClass.sprite = SpriteSheetCommon.GetClassSprite(classCode);

        // The class colour is used both for the class label and for the lit rank stars.
        Color rankColor = SpriteSheetCommon.GetClassColor(classCode);

        Text txtClass = goInfo.transform.FindChild("class_txt").GetComponent<Text>();
        txtClass.text = soldierInfo.GetClassWithRPS();
        txtClass.color = rankColor;

        GameObject goRankLayer = goInfo.transform.FindChild("Rank").gameObject;
        // Rank N lights the first N of five stars in the class colour and dims the rest with
        // m_clrRankOff. For rank 3, stars 1 to 3 take rankColor and stars 4 and 5 take the off
        // colour. Ranks outside 1 to 5 match no case, so the stars keep the colours from the
        // previous selection.
        switch (soldierInfo.GetRank())
        {
            case 1:
                {
                    goRankLayer.transform.FindChild("star_1").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_2").GetComponent<Image>().color = m_controls.m_clrRankOff;
                    goRankLayer.transform.FindChild("star_3").GetComponent<Image>().color = m_controls.m_clrRankOff;
                    goRankLayer.transform.FindChild("star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
                    goRankLayer.transform.FindChild("star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
                }
                break;
            case 2:
                {
                    goRankLayer.transform.FindChild("star_1").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_2").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_3").GetComponent<Image>().color = m_controls.m_clrRankOff;
                    goRankLayer.transform.FindChild("star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
                    goRankLayer.transform.FindChild("star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
                }
                break;
            case 3:
                {
                    goRankLayer.transform.FindChild("star_1").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_2").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_3").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
                    goRankLayer.transform.FindChild("star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
                }
                break;
            case 4:
                {
                    goRankLayer.transform.FindChild("star_1").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_2").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_3").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_4").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
                }
                break;
            case 5:
                {
                    goRankLayer.transform.FindChild("star_1").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_2").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_3").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_4").GetComponent<Image>().color = rankColor;
                    goRankLayer.transform.FindChild("star_5").GetComponent<Image>().color = rankColor;
                }
                break;
        }

        Text txtLevel = goInfo.transform.FindChild("lvl_txt").GetComponent<Text>();
        txtLevel.text = TextHelper.Display(soldierInfo.GetLevel());

        // The texture component is added the first time it is needed and reused on later
        // selections.
        ItemTexture_UGUI itItemTexture = goPortrait.GetComponent<ItemTexture_UGUI>();
        if (itItemTexture == null)
        {
            itItemTexture = goPortrait.gameObject.AddComponent<ItemTexture_UGUI>();
        }

        itItemTexture.SetSolImageTexture(eCharImageType.LARGE, soldierInfo.GetCharKind(), soldierInfo.GetRank());

        {
            // The delegate captures this selection's soldierInfo and runs when the tooltip is
            // created. It takes the button's world scale as its own localScale times every
            // ancestor's localScale. For example, ancestor scales of 0.5 and 0.8 on a 100×40 rect
            // give a tooltip size of 40×16, placed above the button's position.
            DalvovioButton btnOvr = goInfo.transform.FindChild("btn_ovr").GetComponent<DalvovioButton>();
            btnOvr.SetTooltipCreationFunction(delegate () {
                NrTSingleton<TooltipManager>.Instance.DisplayOVRTooltip(soldierInfo);
                RectTransform rt = btnOvr.GetComponent<RectTransform>();
                Vector2 v2Size = new Vector2(0f, 0f);
                Vector3 v3WorldScale = rt.localScale;
                Transform trParent = rt.parent;
                while (trParent != null)
                {
                    v3WorldScale.x *= trParent.localScale.x;
                    v3WorldScale.y *= trParent.localScale.y;
                    v3WorldScale.z *= trParent.localScale.z;
                    trParent = trParent.parent;
                }

                if (rt != null)
                {
                    v2Size = rt.rect.size;
                    v2Size.x *= v3WorldScale.x;
                    v2Size.y *= v3WorldScale.y;
                }

                NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rt.position, v2Size, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP);
            });
        }
        {
            // Builds the same size and position as the OVR tooltip, but shows the RPS tooltip and
            // is anchored to the "rps" button.
            DalvovioButton btnRps = goInfo.transform.FindChild("rps").GetComponent<DalvovioButton>();
            btnRps.SetTooltipCreationFunction(delegate () {
                NrTSingleton<TooltipManager>.Instance.DisplayRPSTooltip(soldierInfo);
                RectTransform rt = btnRps.GetComponent<RectTransform>();
                Vector2 v2Size = new Vector2(0f, 0f);
                Vector3 v3WorldScale = rt.localScale;
                Transform trParent = rt.parent;
                while (trParent != null)
                {
                    v3WorldScale.x *= trParent.localScale.x;
                    v3WorldScale.y *= trParent.localScale.y;
                    v3WorldScale.z *= trParent.localScale.z;
                    trParent = trParent.parent;
                }

                if (rt != null)
                {
                    v2Size = rt.rect.size;
                    v2Size.x *= v3WorldScale.x;
                    v2Size.y *= v3WorldScale.y;
                }

                NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rt.position, v2Size, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP);
            });
        }

        GameObject goSkill1 = goInfo.transform.FindChild("skills/skill_1").gameObject;
        GameObject goSkill2 = goInfo.transform.FindChild("skills/skill_2").gameObject;
        // The enhancement list is indexed by enhancement level minus one, so level 1 reads entry
        // 0, and the level must lie between 1 and Count. With 5 entries and level 2, the current
        // entry is baseList[1] and the icon IDs come from baseList[4], the last entry.
        List<CHARKIND_ENHANCE_BASE> baseList = soldierInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;
        // An empty list skips the whole block, so both skill slots keep their state from the
        // previous selection.
        if (baseList.Count > 0)
        {
            CHARKIND_ENHANCE_BASE baseMaxLevel = baseList[baseList.Count - 1];
            CHARKIND_ENHANCE_BASE baseCurrentLevel = baseList[soldierInfo.GetEnhanceLevel() - 1];

            // bSkill1Exist is true when the current level's nAbility2Level is negative, and then
            // the slot is hidden. Otherwise the slot shows the icon for the last entry's
            // nAbility2ID.
            bool bSkill1Exist = baseCurrentLevel.nAbility2Level < 0;

            goSkill1.SetActive(!bSkill1Exist);
            if (bSkill1Exist == false)
            {
                int nSkill1ID = baseMaxLevel.nAbility2ID;

                ItemTexture_UGUI itItemTexture1 = goSkill1.GetComponent<ItemTexture_UGUI>();
                if (itItemTexture1 == null)
                {
                    itItemTexture1 = goSkill1.AddComponent<ItemTexture_UGUI>();
                }

                itItemTexture1.SetBattleSkillImageTexture(eCharImageType.LARGE, nSkill1ID, false);
            }

            // Works like the first slot, but checks nAbility3Level and uses the nAbility3ID icon.
            bool bSkill2Exist = baseCurrentLevel.nAbility3Level < 0;

            goSkill2.SetActive(!bSkill2Exist);
            if (bSkill2Exist == false)
            {
                int nSkill2ID = baseMaxLevel.nAbility3ID;

                ItemTexture_UGUI itItemTexture2 = goSkill2.GetComponent<ItemTexture_UGUI>();
                if (itItemTexture2 == null)
                {
                    itItemTexture2 = goSkill2.AddComponent<ItemTexture_UGUI>();
                }

                itItemTexture2.SetBattleSkillImageTexture(eCharImageType.LARGE, nSkill2ID, false);
            }
        }
    }

    /// <summary>
    /// Rebuilds the list from the player's data. If person info 1 is missing, it returns before
    /// clearing, so the rows keep the previous contents.
    /// </summary>
    void MakeSolListAndSort()
    {
        NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
        if (charPersonInfo == null) return;

        m_kSolList.Clear();
        m_kSolSortList.Clear();        

        MakeAllSolList();

        // Copies every gathered soldier into the sort list, leaving m_kSolList in gathering order.
        if (m_kSolList.Count > 0)
        {
            for (int i = 0; i < m_kSolList.Count; ++i)
            {
                m_kSolSortList.Add(m_kSolList[i]);
            }
        }

        SortSolList();
    }

    /// <summary>
    /// Gathers owned soldiers first and then ready soldiers, each filtered through AddSolList.
    /// AddSolList makes no duplicate check, so a soldier found in both collections is added twice.
    /// </summary>
    void MakeAllSolList()
    {
        NrPersonInfoUser pkPersonUser = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
        NrSoldierList kSolList = pkPersonUser.GetSoldierList();

        foreach (NkSoldierInfo kSolInfo in kSolList.m_kSolInfo)
        {
            AddSolList(kSolInfo);
        }

        NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
        foreach (NkSoldierInfo readySolInfo in readySolList.GetList().Values)
        {
            AddSolList(readySolInfo);
        }
    }

    /// <summary>
    /// Skips null, invalid and locked soldiers, so they never appear as rows.
    /// </summary>
    void AddSolList(NkSoldierInfo pkSolinfo)
    {
        if (pkSolinfo == null) return;
        if (!pkSolinfo.IsValid()) return;
        if (pkSolinfo.IsLocked() == true) return;

        m_kSolList.Add(pkSolinfo);
    }

    /// <summary>
    /// Passes m_selectedSoldier even when it is null, because no valid row was clicked yet. Close
    /// then triggers OnClose and the close callback.
    /// </summary>
    void OnClickCallAssist()
    {
        if (m_onCharacterSelectedCallback != null)
        {
            m_onCharacterSelectedCallback(m_selectedSoldier);
        }
        Close();
    }

    /// <summary>
    /// Stores the caller's list for later parameterless refreshes and copies its entries into both
    /// working lists. A null list throws at the Count check. The sort label is refreshed first, so
    /// it matches the order SortSolList applies.
    /// </summary>
    public void SetData(List<NkSoldierInfo> captains, int cost)
    {
        m_captains = captains;
        m_controls.m_txtSelectedSortType.text = GetSortTypeString();
        m_nCost = cost;
        m_kSolList.Clear();
        m_kSolSortList.Clear();
        if (m_captains.Count > 0)
        {
            for (int i = 0; i < m_captains.Count; ++i)
            {
                m_kSolList.Add(m_captains[i]);
                m_kSolSortList.Add(m_captains[i]);
            }
        }

        // Sorting must come before SetSoldierList, which builds the rows in m_kSolSortList order.
        SortSolList();

        SetSoldierList();
    }

    /// <summary>
    /// Refreshes the list using the stored mode, sort type and cost, and is what sort cycling
    /// calls. In CAPTAIN_SET mode it gathers fresh player data, and otherwise it re-copies
    /// m_captains.
    /// </summary>
    public void SetData()
    {
        m_controls.m_txtSelectedSortType.text = GetSortTypeString();

        if (m_mode == eCAPTAIN_SELECTOR_MODE.CAPTAIN_SET)
        {
            MakeSolListAndSort();
        }
        else
        {
            m_kSolList.Clear();
            m_kSolSortList.Clear();
            if (m_captains.Count > 0)
            {
                for (int i = 0; i < m_captains.Count; ++i)
                {
                    m_kSolList.Add(m_captains[i]);
                    m_kSolSortList.Add(m_captains[i]);
                }
            }

            SortSolList();
        }

        // Rows are rebuilt from scratch on every call, including after a sort change.
        SetSoldierList();
    }

    /// <summary>
    /// Removes every sibling of the template and then clones one row per sorted entry.
    /// GameObject.Destroy is deferred until the end of the frame, so the old rows are still in the
    /// hierarchy while the new ones are added.
    /// </summary>
    void SetSoldierList()
    {
        foreach (Transform trSoldier in m_controls.m_goCharacterTemplate.transform.parent)
        {
            if (trSoldier.gameObject != m_controls.m_goCharacterTemplate)
            {
                GameObject.Destroy(trSoldier.gameObject);
            }
        }

        for (int i = 0; i < m_kSolSortList.Count; ++i)
        {
            NkSoldierInfo survivorInfo = m_kSolSortList[i];
            
            GameObject goInstTempalte = GameObject.Instantiate(m_controls.m_goCharacterTemplate);
            // SetParent keeps the world transform by default, which can leave a scaled clone under
            // a scaled canvas. Resetting localScale to 1 keeps every row the template's size.
            goInstTempalte.transform.SetParent(m_controls.m_goCharacterTemplate.transform.parent);
            goInstTempalte.transform.localScale = new Vector3(1, 1, 1);
            goInstTempalte.SetActive(true);

            Text txtName = goInstTempalte.transform.FindChild("character_txt").GetComponent<Text>();
            txtName.text = survivorInfo.GetName().ToUpper();

            string classCode = survivorInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
            Image imgClass = goInstTempalte.transform.FindChild("class_img").GetComponent<Image>();
            imgClass.sprite = SpriteSheetCommon.GetClassSprite(classCode);

            Color rankColor = SpriteSheetCommon.GetClassColor(classCode);
            byte rank = survivorInfo.GetRank();

            // Uses the same star rule as SelectCharacter but addresses the stars through
            // "Rank/star_N" paths on the row. A rank outside 1 to 5 leaves the template's own
            // colours.
            switch (rank)
            {
                case 1:
                    {
                        goInstTempalte.transform.FindChild("Rank/star_1").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrRankOff;
                        goInstTempalte.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrRankOff;
                        goInstTempalte.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
                        goInstTempalte.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
                    }
                    break;
                case 2:
                    {
                        goInstTempalte.transform.FindChild("Rank/star_1").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_2").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrRankOff;
                        goInstTempalte.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
                        goInstTempalte.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
                    }
                    break;
                case 3:
                    {
                        goInstTempalte.transform.FindChild("Rank/star_1").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_2").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_3").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrRankOff;
                        goInstTempalte.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
                    }
                    break;
                case 4:
                    {
                        goInstTempalte.transform.FindChild("Rank/star_1").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_2").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_3").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_4").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrRankOff;
                    }
                    break;
                case 5:
                    {
                        goInstTempalte.transform.FindChild("Rank/star_1").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_2").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_3").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_4").GetComponent<Image>().color = rankColor;
                        goInstTempalte.transform.FindChild("Rank/star_5").GetComponent<Image>().color = rankColor;
                    }
                    break;
            }

            Text txtLevel = goInstTempalte.transform.FindChild("level_current").GetComponent<Text>();
            txtLevel.text = TextHelper.Display(survivorInfo.GetLevel());

            // Uses the profile's existing texture component when it has one, and adds one only
            // when it is missing.
            ItemTexture_UGUI itItemTexture = goInstTempalte.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();

            if (itItemTexture == null)
            {
                itItemTexture = goInstTempalte.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
            }

            itItemTexture.SetSolImageTexture(eCharImageType.LARGE, survivorInfo.GetCharKind(), survivorInfo.GetRank());

            GAME.eCharRPSType RPSType = survivorInfo.GetRPS();
            Image imgRPS = goInstTempalte.transform.FindChild("rps_img").GetComponent<Image>();
            imgRPS.sprite = SpriteSheetCommon.GetRPSSprite(RPSType);

            // survivorInfo is declared inside the loop, so each row's listener captures its own
            // soldier and not the last one.
            goInstTempalte.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                OnClickCharacter(survivorInfo);
            });

            // Runs once per row with the same outcome each time. With an empty list it never runs,
            // so the buttons keep whatever state they had.
            if (m_nCost > 0)
            {
                m_controls.m_btnCallAssist.gameObject.SetActive(false);
                m_controls.m_btnPurchase.gameObject.SetActive(true);
                m_controls.m_btnPurchase.transform.FindChild("btn_txt").GetComponent<Text>().text = m_nCost.ToString();
            }
            else
            {
                m_controls.m_btnCallAssist.gameObject.SetActive(true);
                m_controls.m_btnPurchase.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// List.Sort is not stable, so each comparer breaks its ties down to the name to give a
    /// consistent order. SORT_TYPE_MAX matches no case and leaves the list as copied.
    /// </summary>
    void SortSolList()
    {
        switch (m_currentSortType)
        {
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK:
                m_kSolSortList.Sort((a, b) => CompareByRankDESC(a, b));
                break;
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS:
                m_kSolSortList.Sort((a, b) => CompareByClassDESC(a, b));
                break;
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL:
                m_kSolSortList.Sort((a, b) => CompareByLevelDESC(a, b));
                break;
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME:
                m_kSolSortList.Sort((a, b) => CompareByNameASC(a, b));
                break;
        }
    }

    /// <summary>
    /// Entries whose kind has the IsATB bit checked here come before those without it. It is
    /// applied first by all four sorts. If either kind info is null, the pair counts as equal.
    /// </summary>
    int CompareByDefensiveStructure(NkSoldierInfo a, NkSoldierInfo b)
    {
        NrCharKindInfo charA = a.GetCharKindInfo();
        NrCharKindInfo charB = b.GetCharKindInfo();
        if (charA != null && charB != null)
        {
            bool isABuilding = charA.IsATB(576460752303423488L);
            bool isBBuilding = charB.IsATB(576460752303423488L);
            if (isABuilding && !isBBuilding)
            {
                return -1;
            }
            if (!isABuilding && isBBuilding)
            {
                return 1;
            }
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Orders by SolRank descending, then level descending, then name ascending. Two rank-5
    /// soldiers at levels 10 and 12 place the level-12 one first. Equal rank and level fall back to
    /// the culture-sensitive string comparison of the names.
    /// </summary>
    int CompareByRankDESC(NkSoldierInfo a, NkSoldierInfo b)
    {
        int nBuilding = CompareByDefensiveStructure(a, b);
        if (nBuilding != 0) return nBuilding;

        int rankA = a.GetListSolInfo(false).SolRank;
        int rankB = b.GetListSolInfo(false).SolRank;

        if (rankA == rankB)
        {
            short levelA = a.GetLevel();
            short levelB = b.GetLevel();

            if (levelA == levelB)
            {
                string nameA = a.GetName();
                string nameB = b.GetName();
                return nameA.CompareTo(nameB);
            }
            return levelB.CompareTo(levelA);
        }
        return rankB.CompareTo(rankA);
    }

    /// <summary>
    /// Orders by class priority, higher first, and falls back to the rank ordering within a class.
    /// </summary>
    int CompareByClassDESC(NkSoldierInfo a, NkSoldierInfo b)
    {
        int nBuilding = CompareByDefensiveStructure(a, b);
        if (nBuilding != 0) return nBuilding;

        string classA = a.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
        string classB = b.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
        int orderByClassA = GetOrderByClassCode(classA);
        int orderByClassB = GetOrderByClassCode(classB);
        if (orderByClassA == orderByClassB)
        {
            return CompareByRankDESC(a, b);
        }
        return orderByClassB.CompareTo(orderByClassA);
    }

    /// <summary>
    /// Fighter is 4, tank 3, specialist 2 and support 1. Any other code, including an unknown one,
    /// is 0 and sorts after all four.
    /// </summary>
    int GetOrderByClassCode(string classCode)
    {
        switch (classCode)
        {
            case "CLS_GZ_FIGHTER":
                return 4;
            case "CLS_GZ_TANK":
                return 3;
            case "CLS_GZ_SPECIALIST":
                return 2;
            case "CLS_GZ_SUPPORT":
                return 1;
        }
        return 0;
    }
    
    /// <summary>
    /// Orders by level descending. Soldiers at the same level use the rank ordering, whose level
    /// step then ties and passes on to the name.
    /// </summary>
    int CompareByLevelDESC(NkSoldierInfo a, NkSoldierInfo b)
    {
        int nBuilding = CompareByDefensiveStructure(a, b);
        if (nBuilding != 0) return nBuilding;

        short levelA = a.GetLevel();
        short levelB = b.GetLevel();

        if (levelA == levelB)
        {
            return CompareByRankDESC(a, b);
        }
        return levelB.CompareTo(levelA);
    }

    /// <summary>
    /// Orders names ascending. Names that are equal under Equals go on to the rank ordering, so the
    /// rank decides between them.
    /// </summary>
    int CompareByNameASC(NkSoldierInfo a, NkSoldierInfo b)
    {
        int nBuilding = CompareByDefensiveStructure(a, b);
        if (nBuilding != 0) return nBuilding;

        string nameA = a.GetName();
        string nameB = b.GetName();

        if (nameA.Equals(nameB))
        {
            return CompareByRankDESC(a, b);
        }
        return nameA.CompareTo(nameB);
    }

    /// <summary>
    /// Returns the localised label for the four handled sort types, and the fixed text "Sort" for
    /// any other value.
    /// </summary>
    string GetSortTypeString()
    {
        switch (m_currentSortType)
        {
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32952");
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32953");
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32954");
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32955");
        }
        return "Sort";
    }

    /// <summary>
    /// Either callback may be null, because both are checked before they are invoked.
    /// </summary>
    public void SetCallbacks(OnCharacterSelectedCallback selectedCallback, OnCloseCharacterSelectorCallback closeCallback)
    {
        m_onCharacterSelectedCallback = selectedCallback;
        m_onCloseCharacterSelectorCallback = closeCallback;
    }

    /// <summary>
    /// Only changes the footer text. That text is visible when no soldier is selected, or after
    /// OnClickCharacter receives an empty entry.
    /// </summary>
    public void SetOnCooldown()
    {
        m_controls.m_goFooterText.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203055");
    }

    /// <summary>
    /// A guild ID above zero selects one message, and zero or a negative value selects the other.
    /// </summary>
    public void SetNeedsGuild()
    {
        if (((long)0) < NrTSingleton<NewGuildManager>.Instance.GetGuildID())
            m_controls.m_goFooterText.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203078");
        else
            m_controls.m_goFooterText.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203054");
    }

    /// <summary>
    /// Like the other footer setters, it only replaces the text and leaves visibility and buttons
    /// unchanged.
    /// </summary>
    public void SetCantAfford()
    {
        m_controls.m_goFooterText.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203077");
    }

    /// <summary>
    /// Cycles rank, class, level, name and back to rank. Any other value leaves the sort type
    /// unchanged.
    /// </summary>
    void OnClickCycleSortType()
    {
        switch (m_currentSortType)
        {
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK:
                m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS;
                break;
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_CLASS:
                m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL;
                break;
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_LEVEL:
                m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME;
                break;
            case eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_NAME:
                m_currentSortType = eCHARACTER_SELECTOR_SORT_TYPE.SORT_TYPE_RANK;
                break;
        }
        // Rebuilds the rows in the new order. m_selectedSoldier and the detail panel stay as they
        // were, so an action button still sends the earlier pick.
        SetData();
    }
}
