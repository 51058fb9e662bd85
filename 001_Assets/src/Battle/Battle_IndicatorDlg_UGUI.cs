/*
 * Keeps a small marker over a battle character's head showing its RPS sprite, with an arrow that
 * SetColor tints. Set binds the character and resets the arrow to white, SetHeadPos caches the
 * head anchor once, and Update moves the panel to that anchor's screen point every frame.
 */
using UnityEngine;
using UnityEngine.UI;

using NSDefine;


public class Battle_IndicatorDlg_UGUI : Form_UGUI
{
    private const int MAX_SKILL_BUFFICON = 5;
    private const int MAX_IMMUNE_ICON = 1;

    private Image m_imgColor;
    private Image m_imgRps;

    private TsWeakReference<NkBattleChar> m_TargetChar;

    private bool m_bIsEnemy = false;

    /// <summary>
    /// Vector3.zero means the anchor is not yet computed, so SetHeadPos runs its calculation only
    /// once.
    /// </summary>
    private Vector3 m_headPos = Vector3.zero;


    /// <summary>
    /// The same colours as the health bar's green and red HTML strings, written as 0 to 1 floats.
    /// </summary>
    private Color green = new Color(0.1921568627f, 0.6666666667f, 0.5882352941f);
    private Color red = new Color(0.7568627451f, 0.2235294118f, 0.1764705882f);
    private Color white = new Color(1, 1, 1);

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Battle/Battle_Indicator", FormLayer_UGUI.BACKGROUND);
        Panel.transform.SetAsFirstSibling();
        AlwaysUpdate = true;

        Hide();
    }

    public override void SetComponent()
    {
        foreach (Transform obj in Panel.GetComponentsInChildren<Transform>(true))
        {
            switch (obj.name)
            {
                case "arrow": m_imgColor = obj.GetComponent<Image>(); break;
                case "rps_icon": m_imgRps = obj.GetComponent<Image>(); break;
            }
        }
    }

    public void Set(NkBattleChar pkTarget)
    {
        m_TargetChar = pkTarget;

        m_imgColor.color = white;
        m_imgRps.sprite = SpriteSheetCommon.GetRPSSprite(pkTarget.GetSoldierInfo().GetRPS());
    }

    /// <summary>
    /// Uses the health bar's height formula but no z offset, and does not move the panel itself;
    /// the next Update does.
    /// </summary>
    public void SetHeadPos()
    {
        if (m_headPos != Vector3.zero) return;

        if (m_TargetChar.CastedTarget.Waveindex != Battle.BATTLE.m_nBattleContinueCount && m_TargetChar.CastedTarget.Waveindex != -1) return;

        Nr3DCharBase br = m_TargetChar.CastedTarget.Get3DChar();
        float diff = 42f - br.GetRootGameObject().transform.position.x - 1.75f; // Intentionally put literals
        diff /= 2.25f;
        diff *= 0.04f;

        Vector3 dif = new Vector3(0, 0.3f + diff, 0.0f);
        Transform pkAttachBone = CharacterAnimator.FindChildTransform(br.GetRootGameObject().transform, "Bone01 Head");
        m_headPos = pkAttachBone.position + dif;
    }

    public void UpdatePosition()
    {
        if (null == m_TargetChar) return;
        if (!m_TargetChar.CastedTarget.IsReady3DModel()) return;

        // Worldtransform to UI-position conversion
        Vector3 position = m_headPos;

        // Setting position of screen damage UI
        Vector3 temp = GUICamera.WorldToEZ(position);
        temp.y = -temp.y;
        temp.z = Panel.transform.position.z;

        Panel.transform.position = temp;
    }

    public override void Update()
    {
        base.Update();

        UpdatePosition();
    }

    /// <summary>
    /// 1 gives green, 2 red, and any other value white.
    /// </summary>
    public void SetColor(int color)
    {
        if (color == 1)
        {
            m_imgColor.color = green;
        }
        else if (color == 2)
        {
            m_imgColor.color = red;
        }
        else
        {
            m_imgColor.color = white;
        }
    }
}
