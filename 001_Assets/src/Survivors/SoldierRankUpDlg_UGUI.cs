/*
 * Shows a soldier's rank-up result: name, class-colored rank stars and an animated stat
 * comparison. InitializeComponent loads the panel and replaces the events of the stat animator's
 * first clip with one that calls SetNextStatType at 2.5 seconds, so the stat display keeps
 * advancing while the clip plays. ProcessRankUpAck fills the name and stars, then hands the ack
 * and soldier to the stat control and shows its first changed stat. Closing tells the character
 * management dialog, if loaded, that this screen has closed.
 */
using ClassElements;
using NTNetWork.ProtocolGoogle;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityForms;

public class SoldierRankUpDlg_UGUI : Form_UGUI
{
    private SoldierRankUpDlg_Controls m_control;
    private PROTOCOL.GAME.GS_SOLDIER_RANKUP_ACK m_ack;
    private NkSoldierInfo m_solInfo;

    // Star colors for each class
    private Color m_clrStarTank = new Color(0f, 0.55f, 0.69f);
    private Color m_clrStarFighter = new Color(0.92f, 0.1f, 0.14f);
    private Color m_clrStarSupport = new Color(0.52f, 0.67f, 0.56f);
    private Color m_clrStarSpecialist = new Color(0.96f, 0.55f, 0.21f);
    private Color m_clrStarOff = new Color (0f, 0f, 0f);

    public SoldierRankUpDlg_UGUI()
    {
    }

    public override void InitializeComponent()
    {
        base.InstantiatePanel("Mobile/GUI/Survivors/Character_Rank_Up", FormLayer_UGUI.MAIN);

        this.m_control = base.Panel.GetComponent<SoldierRankUpDlg_Controls>();

        //Add an animation event to set the next stat in animation
        AnimationClip animationClip = m_control.m_animStat.runtimeAnimatorController.animationClips[0];
        AnimationEvent animationEvent = new AnimationEvent();
        animationEvent.time = 2.5f;
        animationEvent.functionName = "SetNextStatType";
        animationClip.events = new AnimationEvent[] { animationEvent };        
    }

    public override void SetComponent()
    {
        this.m_control.m_btnClose.onClick.AddListener(new UnityAction(this.OnClickClose));

        this.m_control.m_lblPromotedTo.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201013");
    }

    public void ProcessRankUpAck( PROTOCOL.GAME.GS_SOLDIER_RANKUP_ACK ack, NkSoldierInfo solInfo )
    {
        this.m_ack = ack;
        this.m_solInfo = solInfo;

        // Solider information
        this.m_control.m_txtCharacterName.text = solInfo.GetName();
        string szClsCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;

        // Set star colors according to the soldier class
        Color classColor = GetClassColor(szClsCode);        
        byte byRank = solInfo.GetRank();

        // Stars below the new rank take the class color; at rank 3 stars 0 and 1 are colored, and
        // the new star is the separate pop star.
        for (int i = 0; i < 5; ++i)
        {
            if (i < byRank - 1)
            {
                this.m_control.m_vImgStars[i].color = classColor;
            }
        }
        this.m_control.m_imgStarPop.color = classColor;
        // The pop star moves 60 units per rank, centered at rank 3: rank 1 gives x = -120, rank 3
        // gives 0, rank 5 gives 120.
        int index = byRank * 60 - 180;
        var pos = this.m_control.m_imgStarPop.gameObject.transform.parent.localPosition;
        pos.x = index;
        this.m_control.m_imgStarPop.gameObject.transform.parent.localPosition = pos;

        // Pass the stat ack to the stat display
        this.m_control.m_ctrSRUS.m_ack = ack;
        this.m_control.m_ctrSRUS.m_solInfo = solInfo;
        // Starting at -1 makes the first SetNextStatType call begin its search at HP.
        this.m_control.m_ctrSRUS.m_nCurrStatType = -1;
        this.m_control.m_ctrSRUS.SetNextStatType();
    }

    private void OnClickClose()
    {
        // The character management dialog is notified only when it is loaded.
        ManageCharactersDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
        if (form != null)
        {
            form.OnCharacterObtainedClosed();
        }

        Close();
    }

    /// <summary>
    /// This method returns the color for the class.
    /// </summary>
    /// <param name="classCode">The class code string</param>
    /// <returns>Returns the color</returns>
    private Color GetClassColor( string classCode )
    {
        // An unrecognized class code falls through to black.
        Color result = Color.black;

        switch (classCode)
        {
            case "CLS_GZ_TANK":
                result = this.m_clrStarTank;
                break;
            case "CLS_GZ_FIGHTER":
                result = this.m_clrStarFighter;
                break;
            case "CLS_GZ_SUPPORT":
                result = this.m_clrStarSupport;
                break;
            case "CLS_GZ_SPECIALIST":
                result = this.m_clrStarSpecialist;
                break;
            default:
                break;
        }

        return result;
    }
}
