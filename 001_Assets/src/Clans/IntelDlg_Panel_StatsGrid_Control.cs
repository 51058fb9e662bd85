/*
 * Draws an animated five-spoke stat chart as a mesh on this object. Setup takes the MeshFilter,
 * creates the mesh and index buffer, and calls Refresh. Refresh saves the previous and new stat
 * weights and class colour and stamps a start time. Update then interpolates between them over
 * m_fAnimDuration, rebuilding the mesh through DrawAttributes until the animation ends. Setup has
 * to run before Update reaches DrawAttributes, since the mesh and arrays are created there.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntelDlg_Panel_StatsGrid_Control : MonoBehaviour
{
    /// <summary>
    /// Length of the chart animation in seconds.
    /// </summary>
    private float m_fAnimDuration = 0.6f;
    /// <summary>
    /// Time the current animation began; 0 marks that no animation is running.
    /// </summary>
    private float m_fAnimStartTime;
    private float m_nAttackWeightPrev;
    private float m_nAttackWeight;
    private float m_nDefenceWeightPrev;
    private float m_nDefenceWeight;
    private float m_nSpecialAttackWeightPrev;
    private float m_nSpecialAttackWeight;
    private float m_nSpecialDefenseWeightPrev;
    private float m_nSpecialDefenseWeight;
    private float m_nCritWeightPrev;
    private float m_nCritWeight;
    private float m_nHpWeightPrev;
    private float m_nHpWeight;
    private Color m_clrAttribute;
    private Color m_clrAttributePrev;
    private MeshFilter myMeshFilter;
    private MeshRenderer myMeshRenderer;
    private Mesh myMesh;
    private Vector3[] myVertices;
    private Color[] myColors;
    private int[] myIndices;

    public void Start()
    {
    }

    public void Update()
    {
        UpdateStatAnimation();
    }

    public void Refresh(NrCharKindInfo charKindInfo)
    {
        StatInfo_Manager.CHARKIND_STATINFO_WEIGHT statInfo = NrTSingleton<StatInfo_Manager>.Instance.GetSurvivorStatsWeight(charKindInfo.GetCharKind());
        // When there is no weight entry for the kind, nothing changes and no animation starts.
        if (statInfo != null)
        {
            // Each current target becomes the previous value, so a new Refresh animates from the
            // old chart to the new one.
            m_nAttackWeightPrev = m_nAttackWeight;
            m_nAttackWeight = statInfo.fATK;
            m_nDefenceWeightPrev = m_nDefenceWeight;
            m_nDefenceWeight = statInfo.fDEF;
            m_nHpWeightPrev = m_nHpWeight;
            m_nHpWeight = statInfo.fHP;
            m_nSpecialAttackWeightPrev = m_nSpecialAttackWeight;
            m_nSpecialAttackWeight = statInfo.fABLPWR;
            m_nSpecialDefenseWeightPrev = m_nSpecialDefenseWeight;
            m_nSpecialDefenseWeight = statInfo.fABLDEF;
            m_nCritWeightPrev = m_nCritWeight;
            m_nCritWeight = statInfo.fCRITCHANCE;
            m_clrAttributePrev = m_clrAttribute;
            string classCode = charKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE;
            m_clrAttribute = SpriteSheetCommon.GetClassColor(classCode);
            m_fAnimStartTime = Time.time;
        }
    }

    public void Setup(NrCharKindInfo charKindInfo)
    {
        // Only the colours are reset, not the weights: on a first Setup the weights start at 0, so
        // the chart grows from the centre while fading from black to the class colour.
        m_clrAttribute = new Color(0.0f, 0.0f, 0.0f);
        m_clrAttribute = Color.black;
        m_clrAttributePrev = new Color(0.0f, 0.0f, 0.0f);

        GameObject obj = this.gameObject;
        myMeshFilter = obj.GetComponent<MeshFilter>();
        myMeshRenderer = obj.GetComponent<MeshRenderer>();

        //Mesh 구성
        myMesh = new Mesh();
        myMeshFilter.mesh = myMesh;
        // Vertex 0 is the centre, set once here; vertices 1 to 5 are the tips that DrawAttributes
        // rewrites.
        myVertices = new Vector3[6];
        myVertices[0].Set(0.0f, 0.0f, 0.0f);
        myColors = new Color[6];

        //인덱스 버퍼 설정
        myIndices = new int[15] {
            0, 1, 2,
            0, 2, 3,
            0, 3, 4,
            0, 4, 5,
            0, 5, 1
        };

        Refresh(charKindInfo);
    }

    void UpdateStatAnimation()
    {
        float HpWeight = 0.0f;
        float SpecialAttackWeight = 0.0f;
        float SpecialDefenseWeight = 0.0f;
        float CritWeight = 0.0f;
        float DefenceWeight = 0.0f;
        float AttackWeight = 0.0f;

        if (m_fAnimStartTime != 0.0f)
        {
            // After the duration the exact targets are drawn once and the timer is cleared, so the
            // mesh stays as it is until the next Refresh.
            if (Time.time > m_fAnimStartTime + m_fAnimDuration)
            {
                m_fAnimStartTime = 0.0f;

                DrawAttributes(
                    m_nHpWeight,
                    m_nDefenceWeight,
                    m_nSpecialDefenseWeight,
                    m_nSpecialAttackWeight,
                    m_nAttackWeight,
                    m_clrAttribute);

                return;
            }

            // Fraction of the animation elapsed: 0.3 s into 0.6 s gives 0.5, halfway between the
            // previous and new values.
            float fRatio = (Time.time - m_fAnimStartTime) / m_fAnimDuration;

            HpWeight = Mathf.Lerp(m_nHpWeightPrev, m_nHpWeight, fRatio);
            SpecialAttackWeight = Mathf.Lerp(m_nSpecialAttackWeightPrev, m_nSpecialAttackWeight, fRatio);
            SpecialDefenseWeight = Mathf.Lerp(m_nSpecialDefenseWeightPrev, m_nSpecialDefenseWeight, fRatio);
            CritWeight = Mathf.Lerp(m_nCritWeightPrev, m_nCritWeight, fRatio);
            DefenceWeight = Mathf.Lerp(m_nDefenceWeightPrev, m_nDefenceWeight, fRatio);
            AttackWeight = Mathf.Lerp(m_nAttackWeightPrev, m_nAttackWeight, fRatio);
            Color clrAttribute = Color.Lerp(m_clrAttributePrev, m_clrAttribute, fRatio);

            DrawAttributes(
                HpWeight,
                DefenceWeight,
                SpecialDefenseWeight,
                SpecialAttackWeight,
                AttackWeight,
                clrAttribute);
        }
    }

    /// <summary>
    /// Each value scales a fixed direction: value1 = 1 puts tip 1 at (0, 72) and 0.5 puts it at (0,
    /// 36); the tips sit at z = -1 and the centre at z = 0. The caller passes HP, defence, special
    /// defence, special attack and attack, in that order, for tips 1 to 5.
    /// </summary>
    void DrawAttributes(float value1, float value2, float value3, float value4, float value5, Color color)
    {
        myMesh.Clear();

        myVertices[1].Set(0.0f, value1 * 72.0f, -1.0f);
        myVertices[2].Set(value2 * 68.47607f, value2 * 22.24922f, -1.0f);
        myVertices[3].Set(value3 * 42.32051f, value3 * -58.24922f, -1.0f);
        myVertices[4].Set(value4 * -42.32051f, value4 * -58.24922f, -1.0f);
        myVertices[5].Set(value5 * -68.47607f, value5 * 22.24922f, -1.0f);

        // The same colour on every vertex gives the chart a flat fill.
        myColors[0] = color;
        myColors[1] = color;
        myColors[2] = color;
        myColors[3] = color;
        myColors[4] = color;
        myColors[5] = color;

        myMesh.vertices = myVertices;
        myMesh.triangles = myIndices;
        myMesh.colors = myColors;
        myMesh.RecalculateNormals();
        myMesh.RecalculateBounds();
        myMesh.Optimize();
    }
}
