/*
 * Shows a confirmation popup for moving a patch from one of the local player's soldiers to
 * another, and on confirmation sends an unequip-set request to the game server.
 * InitializeComponent builds the panel, and SetComponent wires the close and cancel buttons and
 * hides the popup. SetData must be called next: it fills both soldier cards and shows the popup.
 * SetData keeps the two soldier IDs, the target skill slot and the patch ID in fields, and finds
 * which of the source soldier's slots holds the patch. OnClickOk later packs those fields into one
 * packet and closes the form.
 */
using UnityEngine;
using UnityEngine.UI;
using PROTOCOL;
using PROTOCOL.GAME;

public class PatchSwapDlg_UGUI : Form_UGUI
{
    /// <summary>
    /// Component on the instantiated prefab that holds every button, text and soldier card this
    /// form writes to. It is null until InitializeComponent runs.
    /// </summary>
    PatchSwapDlg_Controls m_control;

    /// <summary>
    /// The soldier the patch currently sits on. SetData writes it, and the request sends it as the
    /// second soldier.
    /// </summary>
    long m_fromSolID;
    /// <summary>
    /// Slot index on the source soldier that holds the patch. SetData finds it by scanning slots 0
    /// to 2 rather than taking it as an argument.
    /// </summary>
    int m_fromSkillIndex;
	/// <summary>
	/// The soldier that receives the patch, sent as the first soldier in the request.
	/// </summary>
	long m_toSolID;
    int m_toSkillIndex;
    /// <summary>
    /// Used to find the source slot and to look up the patch icon, and sent as the skill unique of
    /// the request.
    /// </summary>
    int m_patchID;

    public PatchSwapDlg_UGUI()
    {

    }

	/// <summary>
	/// Loads the popup prefab on the message-box layer and caches its controls component. This must
	/// run before SetComponent and SetData, because both dereference m_control.
	/// </summary>
	public override void InitializeComponent()
	{

		InstantiatePanel("Mobile/GUI/Survivors/Patch_Swap_Popup", FormLayer_UGUI.MESSAGEBOX);

		m_control = Panel.GetComponent<PatchSwapDlg_Controls>();
	}

	public override void SetComponent()
	{
        // Close and Cancel share one handler, so dismissing the popup either way sends nothing.
        m_control.m_btnClose.onClick.AddListener(() => OnClickClose());
        m_control.m_btnCancel.onClick.AddListener(() => OnClickClose());

        m_control.m_txtHeader.text = "REMOVE PATCH";

        // The popup starts hidden, and only SetData shows it, once both cards are filled.
        Hide();
    }

    /// <summary>
    /// The target soldier comes first, then the source, then the target slot, then the patch.
    /// Passing the two soldier IDs in swapped order sends the request with the soldiers reversed.
    /// </summary>
    public void SetData(long toSolID, long fromSolID, int toSkillIndex, int patchID)
    {
        m_fromSolID = fromSolID;
        m_toSolID = toSolID;
        m_patchID = patchID;
        m_toSkillIndex = toSkillIndex;

        // The patch info is needed here only for its ASSET_PATH, which sets the patch icon further
        // down.
        PATCH_INFO patchInfo = NrTSingleton<PatchManager>.Instance.GetPatchInfo(patchID);

        NrPersonInfoUser info = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);

        NkSoldierInfo fromSoldier = info.GetSoldierInfoFromSolID(fromSolID);
        // Checks the source soldier's three patch slots for this patch ID. If more than one slot
        // matches, the last one wins: matches at 0 and 2 leave index 2.
        for (int i = 0; i < 3; ++i )
        {
            if (fromSoldier.GetPatchSkillData(i).PatchID == patchID)
                m_fromSkillIndex = i;
        }

        // The card is filled through child names under the card object, so renaming those children
        // in the prefab breaks these lookups.
        Text nameTexg = m_control.m_objFromSoldier.transform.FindChild("character_txt").GetComponent<Text>();
        nameTexg.text = fromSoldier.GetName().ToUpper();

        // The soldier's RPS value selects the sprite shown on the card.
        GAME.eCharRPSType eRPS = fromSoldier.GetRPS();
        Image rpsImg = m_control.m_objFromSoldier.transform.FindChild("rps_img").GetComponent<Image>();
        rpsImg.sprite = SpriteSheetCommon.GetRPSSprite(eRPS);

        // The class code drives both the class icon and the colour used for lit rank stars.
        string code = fromSoldier.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
        Image classImg = m_control.m_objFromSoldier.transform.FindChild("class_img").GetComponent<Image>();
        classImg.sprite = SpriteSheetCommon.GetClassSprite(code);

        Color classColor = SpriteSheetCommon.GetClassColor(code);

        // Rank is shown as five stars: stars 1 up to the rank take the class colour, and the rest
        // take m_clrSoldierStarOff. For rank 3, stars 1 to 3 are lit and 4 and 5 are off. A rank
        // outside 1 to 5 matches no case, so the stars keep the colours they already had.
        byte overlapLevel = fromSoldier.GetRank();
        switch (overlapLevel)
        {
            case 1:
                {
                    Image img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_1").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_2").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_3").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_4").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_5").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                }
                break;

            case 2:
                {
                    Image img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_1").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_2").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_3").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_4").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_5").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                }
                break;

            case 3:
                {
                    Image img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_1").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_2").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_3").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_4").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_5").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                }
                break;

            case 4:
                {
                    Image img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_1").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_2").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_3").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_4").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_5").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                }
                break;

            case 5:
                {
                    Image img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_1").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_2").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_3").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_4").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objFromSoldier.transform.FindChild("Rank/star_5").GetComponent<Image>();
                    img.color = classColor;
                }
                break;
        }

        Text txtOverlap = m_control.m_objFromSoldier.transform.FindChild("level_current").GetComponent<Text>();
        // The level text goes through TextHelper.Display rather than a plain ToString.
        txtOverlap.text = TextHelper.Display(fromSoldier.GetLevel());

        // Reuses the ItemTexture_UGUI already on the profile object and adds one only when it is
        // missing, so repeated SetData calls do not stack components.
        ItemTexture_UGUI thumbnail = m_control.m_objFromSoldier.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();
        if (thumbnail == null)
        {
            thumbnail = m_control.m_objFromSoldier.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
        }

        // The thumbnail depends on both the character kind and the rank, so the image can differ
        // between ranks of the same kind.
        thumbnail.SetSolImageTexture(UnityForms.eCharImageType.SMALL, fromSoldier.GetCharKind(), fromSoldier.GetRank());

        // The patch icon uses the same get-or-add pattern as the thumbnails.
        ItemTexture_UGUI patchTexture = m_control.m_imgPatch.transform.GetComponent<ItemTexture_UGUI>();
        if (patchTexture == null)
        {
            patchTexture = m_control.m_imgPatch.transform.gameObject.AddComponent<ItemTexture_UGUI>();
        }

        patchTexture.SetPatchImageTexture(UnityForms.eCharImageType.SMALL, patchInfo.ASSET_PATH);

        // The target card is filled in the same way as the source card, from the same player info
        // object.
        NkSoldierInfo toSoldier = info.GetSoldierInfoFromSolID(toSolID);

        nameTexg = m_control.m_objToSoldier.transform.FindChild("character_txt").GetComponent<Text>();
        nameTexg.text = toSoldier.GetName().ToUpper();

        eRPS = toSoldier.GetRPS();
        rpsImg = m_control.m_objToSoldier.transform.FindChild("rps_img").GetComponent<Image>();
        rpsImg.sprite = SpriteSheetCommon.GetRPSSprite(eRPS);

        code = toSoldier.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
        classImg = m_control.m_objToSoldier.transform.FindChild("class_img").GetComponent<Image>();
        classImg.sprite = SpriteSheetCommon.GetClassSprite(code);

        classColor = SpriteSheetCommon.GetClassColor(code);

        // The same five-star rule as the source card, using the target soldier's class colour.
        overlapLevel = toSoldier.GetRank();
        switch (overlapLevel)
        {
            case 1:
                {
                    Image img = m_control.m_objToSoldier.transform.FindChild("Rank/star_1").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_2").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_3").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_4").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_5").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                }
                break;

            case 2:
                {
                    Image img = m_control.m_objToSoldier.transform.FindChild("Rank/star_1").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_2").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_3").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_4").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_5").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                }
                break;

            case 3:
                {
                    Image img = m_control.m_objToSoldier.transform.FindChild("Rank/star_1").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_2").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_3").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_4").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_5").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                }
                break;

            case 4:
                {
                    Image img = m_control.m_objToSoldier.transform.FindChild("Rank/star_1").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_2").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_3").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_4").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_5").GetComponent<Image>();
                    img.color = m_control.m_clrSoldierStarOff;
                }
                break;

            case 5:
                {
                    Image img = m_control.m_objToSoldier.transform.FindChild("Rank/star_1").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_2").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_3").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_4").GetComponent<Image>();
                    img.color = classColor;
                    img = m_control.m_objToSoldier.transform.FindChild("Rank/star_5").GetComponent<Image>();
                    img.color = classColor;
                }
                break;
        }

        txtOverlap = m_control.m_objToSoldier.transform.FindChild("level_current").GetComponent<Text>();
        txtOverlap.text = TextHelper.Display(toSoldier.GetLevel());

        // Get-or-add on the target card's profile object, as for the source card.
        thumbnail = m_control.m_objToSoldier.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();
        if (thumbnail == null)
        {
            thumbnail = m_control.m_objToSoldier.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
        }

        thumbnail.SetSolImageTexture(UnityForms.eCharImageType.SMALL, toSoldier.GetCharKind(), toSoldier.GetRank());

        // OK is wired here rather than in SetComponent, so it has a listener only after SetData
        // has stored the IDs it sends.
        m_control.m_btnOk.onClick.AddListener(() => OnClickOk());

        m_control.m_txtNotice.text = "Do you want to remove the patch from this Soldier?";

        // Called last, after every field and both cards are set.
        Show();
    }

    void OnClickClose()
    {
        // Closes without sending any packet.
        Close();
    }

    void OnClickOk()
    {
        // Builds the request from the stored fields. Soldier 1 and slot 1 are the target. Soldier
        // 2 and slot 2 are the source, with the slot found in SetData. The patch ID goes in as the
        // skill unique.
        PROTOCOL.GAME.GS_SOLDIER_PATCH_UNEQUIP_SET_REQ equipReq = new GS_SOLDIER_PATCH_UNEQUIP_SET_REQ();
        equipReq.i64Sol1ID = m_toSolID;
        equipReq.i64Sol2ID = m_fromSolID;
        equipReq.i32SkillIndex1 = m_toSkillIndex;
        equipReq.i32SkillIndex2 = m_fromSkillIndex;
        equipReq.i32SkillUnique = m_patchID;

        // The packet ID enum is cast to int for SendObject, and the form closes right after
        // sending without waiting for a reply.
        PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SOLDIER_PATCH_UNEQUIP_SET_REQ, equipReq);

        Close();
    }
}
