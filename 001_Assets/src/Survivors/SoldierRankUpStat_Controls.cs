/*
 * Shows one stat of a ranked-up soldier, before and after, in the rank-up dialog. Each
 * SetNextStatType call searches forward from the stat last shown, wrapping around the six stats,
 * and stops at the first whose value at the ack's grade differs from its value one grade lower.
 * The rank-up dialog sets m_ack, m_solInfo and m_nCurrStatType before the first call; afterwards
 * the animation event calls it again, so the display cycles through only the stats that changed.
 */
using ClassElements;
using GAME;
using PROTOCOL;
using UnityEngine;
using UnityEngine.UI;

public class SoldierRankUpStat_Controls : MonoBehaviour
{
    /// <summary>
    /// Declaration order sets the cycling order, and EST_COUNT (6) is the modulus used to wrap
    /// around.
    /// </summary>
    enum EStatType
    {
        EST_HP = 0,
        EST_ATK,
        EST_DEF,
        EST_SATK,
        EST_SDEF,
        EST_CRIT,
        EST_COUNT
    }
    public Text m_txtStatHeader;
    public Text m_txtStatCurr;
    public Text m_txtStatNext;

    public PROTOCOL.GAME.GS_SOLDIER_RANKUP_ACK m_ack;
    public NkSoldierInfo m_solInfo;
    /// <summary>
    /// Index of the stat last shown; -1 before the first call, so the search starts at HP.
    /// </summary>
    public int m_nCurrStatType;

    /// <summary>
    /// These persist between calls; if no stat changed, the title keeps whatever was set before.
    /// </summary>
    private string m_szStatTitle;
    private int m_nStatCurr;
    private int m_nStatNext;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// This function gets the next status type and sets it to text
    /// </summary>
    public void SetNextStatType()
    {
        bool bSkipped = false;
        int index = m_nCurrStatType;
        // At most six tries, one per stat; setting bSkipped on a differing stat ends the loop
        // early.
        for (int i = 1; i <= (int)EStatType.EST_COUNT && bSkipped == false; ++i)
        {
            // From stat 4 (SDEF) the tries visit 5, 0, 1, 2, 3, 4; from -1 they visit 0 through 5.
            index = (m_nCurrStatType + i) % (int)EStatType.EST_COUNT;

            switch (index)
            {
                case (int)EStatType.EST_HP:
                    // The "current" value uses the grade one below the ack's grade, and "next"
                    // uses the ack's grade itself.
                    m_nStatCurr = NrTSingleton<StatInfo_Manager>.Instance.GetHP(m_solInfo.GetCharKind(), (short)(m_ack.i8Grade - 1), m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    m_nStatNext = NrTSingleton<StatInfo_Manager>.Instance.GetHP(m_solInfo.GetCharKind(), m_ack.i8Grade, m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    // Equal values mean this stat did not change, so the search moves on to the
                    // next stat.
                    if (m_nStatCurr != m_nStatNext)
                    {
                        m_szStatTitle = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201014");
                        bSkipped = true;
                    }
                    break;
                case (int)EStatType.EST_ATK:
                    m_nStatCurr = NrTSingleton<StatInfo_Manager>.Instance.GetATK(m_solInfo.GetCharKind(), (short)(m_ack.i8Grade - 1), m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    m_nStatNext = NrTSingleton<StatInfo_Manager>.Instance.GetATK(m_solInfo.GetCharKind(), m_ack.i8Grade, m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    if (m_nStatCurr != m_nStatNext)
                    {
                        m_szStatTitle = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201015");
                        bSkipped = true;
                    }
                    break;
                case (int)EStatType.EST_DEF:
                    m_nStatCurr = NrTSingleton<StatInfo_Manager>.Instance.GetDEF(m_solInfo.GetCharKind(), (short)(m_ack.i8Grade - 1), m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    m_nStatNext = NrTSingleton<StatInfo_Manager>.Instance.GetDEF(m_solInfo.GetCharKind(), m_ack.i8Grade, m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    if (m_nStatCurr != m_nStatNext)
                    {
                        m_szStatTitle = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201016");
                        bSkipped = true;
                    }
                    break;
                case (int)EStatType.EST_SATK:
                    m_nStatCurr = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(m_solInfo.GetCharKind(), (short)(m_ack.i8Grade - 1), m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    m_nStatNext = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(m_solInfo.GetCharKind(), m_ack.i8Grade, m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    if (m_nStatCurr != m_nStatNext)
                    {
                        m_szStatTitle = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201017");
                        bSkipped = true;
                    }
                    break;
                case (int)EStatType.EST_SDEF:
                    m_nStatCurr = NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF(m_solInfo.GetCharKind(), (short)(m_ack.i8Grade - 1), m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    m_nStatNext = NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF(m_solInfo.GetCharKind(), m_ack.i8Grade, m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    if (m_nStatCurr != m_nStatNext)
                    {
                        m_szStatTitle = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201018");
                        bSkipped = true;
                    }
                    break;
                case (int)EStatType.EST_CRIT:
                    m_nStatCurr = NrTSingleton<StatInfo_Manager>.Instance.GetCRITCHANCE(m_solInfo.GetCharKind(), (short)(m_ack.i8Grade - 1), m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    m_nStatNext = NrTSingleton<StatInfo_Manager>.Instance.GetCRITCHANCE(m_solInfo.GetCharKind(), m_ack.i8Grade, m_solInfo.GetLevel(), m_solInfo.GetEnhanceLevel());
                    if (m_nStatCurr != m_nStatNext)
                    {
                        m_szStatTitle = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201019");
                        bSkipped = true;
                    }
                    break;
            }
        }

        // Stored so the next call resumes after this stat; if nothing changed, the search ends
        // where it began, or at CRIT on the first call.
        m_nCurrStatType = index;
        // A missing title shows as empty text; titles are upper-cased for display.
        m_txtStatHeader.text = (m_szStatTitle ?? string.Empty).ToUpper();
        m_txtStatCurr.text = m_nStatCurr.ToString();
        m_txtStatNext.text = m_nStatNext.ToString();
    }
}
