/*
 * Holds inspector-assigned references for a mission-finding dialog: header and body text, close
 * button, portrait, PvE energy display, normal and locked mission slot templates, star on/off
 * colours, a where-to-find panel with two buttons, and a grayscale material with its colour. Start
 * and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionFindDlg_Controls : MonoBehaviour
{
    public Text m_txtHeader;
    public Button m_btnClose;
    public Text m_txtBody;
    public RawImage m_imgPortrait;

    // pve
    public EnergyDlg_ControlData    m_pveEnergy;

    // 슬롯, 선택 된 슬롯의 미션 정보
    public GameObject               m_objMission;
    public GameObject               m_objMissionLocked;
    public Color                    m_clrStarOn;
    public Color                    m_clrStarOff;
    public GameObject               m_goWhereToFind;
    public Text                     m_lblWhereToFind;
    public Button                   m_btnWhereToFindOne;
    public Button                   m_btnWhereToFindTwo;
    public Material                 m_matGrayscale;
    public Color                    m_clrGrayscaleRPS;

    // Use this for initialization
    void Start ()
    {
		
	}
	
    // Update is called once per frame
    void Update ()
    {
		
	}
}
