/*
 * Shows one soldier's profile panel: role text, class and RPS icons, gang patch, squad membership
 * highlights, damage-modifier traits and an animated five-point stat chart. Setup fills every
 * widget from the soldier info, stores new stat weights beside the previous ones and stamps an
 * animation start time. Each Update then calls UpdateStatAnimation, which blends previous to new
 * weights over m_fAnimDuration and hands the result to DrawAttributes to rebuild the chart mesh.
 * Setup must run before the first Update, because it creates the mesh and buffers that
 * DrawAttributes writes into.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using PROTOCOL;

public class MSDlg_Panel_Profile_Control : MSDlg_Panel_Base_Control
{
	// Role UI
	public Text m_txtProfileRoleHeaderText;
	public Text m_txtProfileRoleDescText;
	// Stats
	public Text m_txtBattleTraitsLabel;
	public Text m_txtEffectiveValue;
	public Text m_txtEffectiveAgainst;
	public Text m_txtIneffectiveValue;
	public Text m_txtIneffectiveAgainst;

	public Image m_imgSquadCampaign;
	public Image m_imgSquadAttack;
	public Image m_imgSquadDefense;
	public Image m_imgSquadResource;
	public Color m_clrSquadActive;
	public Color m_clrSquadInactive;

	// Profile UI
	public Image m_imgClass;
	public Image m_imgRPSType;
	public GameObject m_goGangPatch;

	public Button m_btnIntel;
	public Button m_btnSell;

	/// <summary>
	/// Zero means no animation is running; UpdateStatAnimation resets it to zero once the blend
	/// time has passed.
	/// </summary>
	private float m_fAnimStartTime;
	private float m_fAnimDuration  = 0.6f;

	// Values
	private int   m_nAttackPrev;
	private int   m_nAttack;
	private int   m_nDefencePrev;
	private int   m_nDefence;
	private int   m_nSpecialAttackPrev;
	private int   m_nSpecialAttack;
	private int   m_nSpecialDefensePrev;
	private int   m_nSpecialDefense;
	private int   m_nCritPrev;
	private int   m_nCrit;
	private int   m_nHpPrev;
	private int   m_nHp;

	// Weights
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

	// Drawing attributes
	private Color m_clrAttribute;
	private Color m_clrAttributePrev;
	private MeshFilter myMeshFilter;
	private MeshRenderer myMeshRenderer;
	private Mesh myMesh;
	/// <summary>
	/// Vertex 0 stays at the chart centre; vertices 1 to 5 are rewritten on every draw.
	/// </summary>
	private Vector3[] myVertices;
	private Color[] myColors;
	private int[] myIndices;

	private GameObject m_classIconTank;
	private GameObject m_classIconFighter;
	private GameObject m_classIconSupport;
	private GameObject m_classIconSpecialist;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		// The chart is advanced before the base update runs.
		UpdateStatAnimation();
		base.Update();
	}

	public override void Refresh(NkSoldierInfo solInfo)
	{
		base.Refresh(solInfo);
	}

	public override void Setup(NkSoldierInfo solInfo)
	{
		base.Setup(solInfo);
		// Setup Values
		m_nAttack				= 0;
		m_nDefence				= 0;
		m_nSpecialAttack		= 0;
		m_nSpecialDefense		= 0;
		m_nCrit					= 0;
		m_nHp					= 0;
		m_clrAttribute			= new Color(0,0,0);
		// Clearing to black before the copy into m_clrAttributePrev makes the colour blend always
		// start from black.
		m_clrAttribute			= Color.black;
		m_clrAttributePrev		= new Color(0,0,0);

		GameObject goGridObject	= transform.FindChild("attributes/growth/stat_grid").gameObject;
		myMeshFilter = goGridObject.GetComponent<MeshFilter>();
		myMeshRenderer = goGridObject.GetComponent<MeshRenderer>();

		// A fresh mesh is created on every Setup and assigned to the grid object's filter.
		myMesh = new Mesh();
		myMeshFilter.mesh = myMesh;

		myVertices = new Vector3[6];
		myVertices[0].Set(0,0,0);
		myColors = new Color[6];
		// Five triangles fan out from the centre vertex 0, each joining two neighbouring outer
		// points, with the last closing back to vertex 1 to fill the pentagon.
		myIndices = new int[]{
			0,1,2,
			0,2,3,
			0,3,4,
			0,4,5,
			0,5,1
		};
		short rank				= solInfo.GetRank();
		short level				= solInfo.GetLevel();
		short enhanceLevel		= solInfo.GetEnhanceLevel();
		StatInfo_Manager.CHARKIND_STATINFO_WEIGHT stat_weight = NrTSingleton<StatInfo_Manager>.Instance.GetSurvivorStatsWeight(solInfo.GetCharKind());

		//Attack
		m_nAttackPrev				= m_nAttack;
		m_nAttack					= NrTSingleton<StatInfo_Manager>.Instance.GetATK(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_nAttackWeightPrev			= m_nAttackWeight;
		m_nAttackWeight				= stat_weight.fATK;
		//Defence
		m_nDefencePrev				= m_nDefence;
		m_nDefence					= NrTSingleton<StatInfo_Manager>.Instance.GetDEF(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_nDefenceWeightPrev		= m_nDefenceWeight;
		m_nDefenceWeight			= stat_weight.fDEF;
		//Health
		m_nHpPrev					= m_nHp;
		m_nHp						= NrTSingleton<StatInfo_Manager>.Instance.GetHP(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_nHpWeightPrev				= m_nHpWeight;
		m_nHpWeight					= stat_weight.fHP;
		//Special Attack
		m_nSpecialAttackPrev		= m_nSpecialAttack;
		m_nSpecialAttack			= NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_nSpecialAttackWeightPrev	= m_nSpecialAttackWeight;
		m_nSpecialAttackWeight		= stat_weight.fABLPWR;
		//Special Defence
		m_nSpecialDefensePrev		= m_nSpecialDefense;
		m_nSpecialDefense			= NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_nSpecialDefenseWeightPrev	= m_nSpecialDefenseWeight;
		m_nSpecialDefenseWeight		= stat_weight.fABLDEF;
		//Crit
		m_nCritPrev					= m_nCrit;
		m_nCrit						= NrTSingleton<StatInfo_Manager>.Instance.GetCRITCHANCE(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_nCritWeightPrev			= m_nCritWeight;
		m_nCritWeight				= stat_weight.fCRITCHANCE;

		// Attribute Colors
		m_clrAttributePrev			= m_clrAttribute;
		string strClassCode			= solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
		m_clrAttribute				= SpriteSheetCommon.GetClassColor(strClassCode);

		// Start animation
		m_fAnimStartTime			= Time.time;

		CHARKIND_INFO charkind_info = solInfo.GetCharKindInfo().GetCHARKIND_INFO();

		// RPS
		m_txtProfileRoleHeaderText.text		= NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS(solInfo.GetRPS()) + " " + NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charkind_info.TEXTKEY_SUBCLASS);
		m_txtProfileRoleHeaderText.color	= m_clrAttribute;

		m_txtProfileRoleDescText.text		= NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charkind_info.TEXTKEY_ROLE);

		m_imgClass.sprite				= SpriteSheetCommon.GetClassSprite(strClassCode);

		GAME.eCharRPSType eType			= solInfo.GetRPS();
		m_imgRPSType.sprite				= SpriteSheetCommon.GetRPSSprite(eType);

		ItemTexture_UGUI gangImg = m_goGangPatch.GetComponent<ItemTexture_UGUI>();
		// Adds the texture component the first time if the gang patch object lacks one.
		if(gangImg == null)
		{
			gangImg = m_goGangPatch.AddComponent<ItemTexture_UGUI>();
		}
		gangImg.SetGangPatchImageTexture(solInfo.GetCharKindInfo().GetCHARKIND_INFO().GANG);


		// Squad Data set
		if(solInfo.GetSolPosType() == (short)PublicMethod.ePositionKind.CAMPAIGN)
		{
			m_imgSquadCampaign.color = m_clrSquadActive;
		}
		else
		{
			m_imgSquadCampaign.color = m_clrSquadInactive;
		}

		// A stored value of 0 becomes -1 after the decrement and shows as inactive; for example, 1
		// becomes index 0 and is highlighted.
		Int32 squadindex = (Int32)solInfo.GetSolSubData(GAME.eSOL_SUBDATA.ATTACKSQUAD);
		squadindex--;
		if ( squadindex >= 0 )
		{
			m_imgSquadAttack.color = m_clrSquadActive;
		}
		else
		{
			m_imgSquadAttack.color = m_clrSquadInactive;
		}

		squadindex = (Int32)solInfo.GetSolSubData(GAME.eSOL_SUBDATA.DEFENCESQUAD);
		squadindex--;
		if ( squadindex >= 0 )
		{
			m_imgSquadDefense.color = m_clrSquadActive;
		}
		else
		{
			m_imgSquadDefense.color = m_clrSquadInactive;
		}

		if(solInfo.GetSolPosType() == (short)PublicMethod.ePositionKind.RESOURCE)
		{
			m_imgSquadResource.color = m_clrSquadActive;
		}
		else
		{
			m_imgSquadResource.color = m_clrSquadInactive;
		}

		// New Battle Traits
		m_txtBattleTraitsLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32967");
		float nConstantEffective = BATTLE_CONSTANT_Manager.GetInstance().GetValue(eBATTLE_CONSTANT.CON_BATTLE_EFFECTIVENESS);
		// The constant is a damage multiplier; for example, 1.25 gives (1.25 - 1) * 100 = 25 and
		// the text "+25% DMG".
		int nPercentageEffective = Mathf.RoundToInt((nConstantEffective - 1.0f) * 100);
		m_txtEffectiveValue.text = String.Format("+{0}% DMG", nPercentageEffective.ToString());
		m_txtEffectiveAgainst.text = "vs. " + NrTSingleton<NrTextMgr>.Instance.GetEffectiveTextFromRPS( (short)solInfo.GetRPS() );

		float nConstantIneffective = BATTLE_CONSTANT_Manager.GetInstance().GetValue(eBATTLE_CONSTANT.CON_BATTLE_INEFFECTIVENESS);
		// For example, a multiplier of 0.75 gives 100 - 75 = 25, shown as "-25% DMG".
		int nPercentageIneffective = Mathf.RoundToInt(100 - (nConstantIneffective * 100));
		m_txtIneffectiveValue.text = String.Format("-{0}% DMG", nPercentageIneffective.ToString());
		m_txtIneffectiveAgainst.text = "vs. " + NrTSingleton<NrTextMgr>.Instance.GetIneffectiveTextFromRPS( (short)solInfo.GetRPS() );

		// Setup can run many times on the same panel, so earlier handlers are removed to keep a
		// single click from opening several bio dialogs.
		m_btnIntel.onClick.RemoveAllListeners();
		m_btnIntel.onClick.AddListener(() =>
		{
			// The lambda captures this Setup call's solInfo, so the dialog shows the soldier last
			// set up.
			SoldierBioDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SOLDIER_BIO_DLG) as SoldierBioDlg_UGUI;
			if(dlg !=null)
				dlg.SetInfo(solInfo);
		});
	}

	private void UpdateStatAnimation()
	{
		float fPercent		= 0f;

		if ( m_fAnimStartTime != 0 )
		{
			// Once the duration has passed, a final draw uses the exact target weights and colour
			// so the chart settles without leftover blend error.
			if( Time.time > (m_fAnimStartTime + m_fAnimDuration) )
			{
				m_fAnimStartTime = 0f;

				DrawAttributes( m_nHpWeight, m_nDefenceWeight, m_nSpecialDefenseWeight, m_nSpecialAttackWeight, m_nAttackWeight, m_clrAttribute );
			}
			else
			{
				// With the default 0.6 s duration, a frame 0.3 s after the start gives fPercent
				// 0.5, which places each weight halfway between the previous and new values.
				fPercent = (Time.time - m_fAnimStartTime) / m_fAnimDuration;

				float fHpWeight = Mathf.Lerp(m_nHpWeightPrev, m_nHpWeight, fPercent);
				float fSpecialAttackWeight = Mathf.Lerp(m_nSpecialAttackWeightPrev, m_nSpecialAttackWeight, fPercent);
				float fSpecialDefenseWeight = Mathf.Lerp(m_nSpecialDefenseWeightPrev, m_nSpecialDefenseWeight, fPercent);
				float fCritWeight = Mathf.Lerp(m_nCritWeightPrev, m_nCritWeight, fPercent);
				float fDefenseWeight = Mathf.Lerp(m_nDefenceWeightPrev, m_nDefenceWeight, fPercent);
				float fAttackWeight = Mathf.Lerp(m_nAttackWeightPrev, m_nAttackWeight, fPercent);
				Color clrAttribute = Color.Lerp(m_clrAttributePrev, m_clrAttribute, fPercent);
				// Only five weights reach the chart; the order hp, defence, special defence,
				// special attack, attack sets which pentagon point each stat drives.
				DrawAttributes(fHpWeight, fDefenseWeight, fSpecialDefenseWeight, fSpecialAttackWeight, fAttackWeight, clrAttribute);
			}
		}
	}

	/// <summary>
	/// Each value scales one outer point of a regular pentagon of radius 72, clockwise from the
	/// top. The constants are 72·cos18°, 72·sin18°, 72·cos54° and 72·sin54°. A value of 1 reaches
	/// the full radius, and 0.5 puts vertex 1 at (0, 36).
	/// </summary>
	private void DrawAttributes(float value1, float value2, float value3, float value4, float value5, Color color)
	{
		myMesh.Clear();
		// The outer points sit at z = -1, one unit in front of the centre vertex at z = 0.
		myVertices[1].Set(0,value1*72f, -1);
		myVertices[2].Set(value2*68.47607f, value2*22.249224f, -1);
		myVertices[3].Set(value3*42.320538f, value3*-58.249226f, -1);
		myVertices[4].Set(value4*-42.320538f, value4*-58.249226f, -1);
		myVertices[5].Set(value5*-68.47607f, value5*22.249224f, -1);
		// All six vertices share one colour, so the fill is flat with no gradient.
		myColors[0] = color;
		myColors[1] = color;
		myColors[2] = color;
		myColors[3] = color;
		myColors[4] = color;
		myColors[5] = color;
		myMesh.vertices		= myVertices;
		myMesh.triangles	= myIndices;
		myMesh.colors		= myColors;

		// Normals and bounds are recomputed after the vertex positions change.
		myMesh.RecalculateNormals();
		myMesh.RecalculateBounds();
		myMesh.Optimize();
	}
}
