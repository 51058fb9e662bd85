/*
 * Fills a soldier portrait panel from an NkSoldierInfo: the portrait texture, the upper-cased
 * name, the class icon, rank stars tinted by class, and optionally the level text and an
 * experience bar. Setup does all the work, while Start and Update are empty. The panel is
 * activated even when the info is null, so it keeps whatever it showed before.
 */
using UnityEngine;
using UnityEngine.UI;

public class MSDlg_Soldier_Portrait_Control : MonoBehaviour
{
    public Text m_txtName;
    public Image m_imgClassIcon;
    /// <summary>
    /// Setup writes to indices 0 to 4, so all five entries must be assigned.
    /// </summary>
    public Image[] m_vImgRankStars = new Image[5];
    public Text m_txtLevel;
    public GameObject m_objPortrait;
    public Slider m_sldExp;

    private Color m_clrStarTank = new Color( 0.0f, 0.55f, 0.69f );
    private Color m_clrStarFighter = new Color( 0.92f, 0.1f, 0.14f );
    private Color m_clrStarSupport = new Color( 0.52f, 0.67f, 0.56f );
    private Color m_clrStarSpecialist = new Color( 0.96f, 0.55f, 0.21f );
    private Color m_clrStarOff = new Color( 0.0f, 0.0f, 0.0f );

    public void Start()
    {
    }

    public void Update()
    {

    }

    /// <summary>
    /// A null or unknown code falls to black, which matches the off-star color.
    /// </summary>
    private Color GetClassColor( string classCode )
    {
        Color clrStar = Color.black;

        switch ( classCode )
        {
            case "CLS_GZ_TANK":
                clrStar = m_clrStarTank;
                break;
            case "CLS_GZ_FIGHTER":
                clrStar = m_clrStarFighter;
                break;
            case "CLS_GZ_SUPPORT":
                clrStar = m_clrStarSupport;
                break;
            case "CLS_GZ_SPECIALIST":
                clrStar = m_clrStarSpecialist;
                break;
            default:
                break;
        }

        return clrStar;
    }

    public void Setup(NkSoldierInfo solInfo)
    {
        gameObject.SetActive( true );

        if ( solInfo == null )
            return;


        // Reuses an existing ItemTexture_UGUI and adds one only if none exists, so repeated Setup
        // calls don't stack components.
        ItemTexture_UGUI itemImage = m_objPortrait.GetComponent<ItemTexture_UGUI>();
        if ( itemImage == null )
        {
            itemImage = m_objPortrait.AddComponent<ItemTexture_UGUI>();
        }
        itemImage.SetSolImageTexture(global::UnityForms.eCharImageType.GREAT, solInfo.GetCharKind(), solInfo.GetRank() );

        this.m_txtName.text = solInfo.GetName().ToUpper();

        string classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
        m_imgClassIcon.sprite = SpriteSheetCommon.GetClassSprite( classCode );
        Color classColor = GetClassColor( classCode );

        byte rank = solInfo.GetRank();
        // Example: rank 3 lights stars 0 to 2 in the class color and turns 3 and 4 off. Any rank
        // of 5 or more lights all five.
        for ( int i = 0; i < 5; ++i ) {
            m_vImgRankStars[i].color = ( i < rank ? classColor : m_clrStarOff );
        }

        if ( m_txtLevel != null )
        {
            m_txtLevel.text = TextHelper.Display( solInfo.GetLevel() );
        }

        if ( m_sldExp != null ){
            long prevExp = solInfo.GetCurBaseExp();
            long nextExp = solInfo.GetNextExp();

            m_sldExp.maxValue = 1.0f;
            if ( nextExp <= 0 ) {
                nextExp = 1;
            }
            
            // Progress runs from the current level's base toward next: base 100, next 200, exp 150
            // gives 50/100 = 0.5. Mathf.Max keeps the divisor at least 1.
            m_sldExp.value = (float)( solInfo.GetExp() - prevExp ) / Mathf.Max( 1f, (float)( nextExp - prevExp ) );
        }
    }
}
