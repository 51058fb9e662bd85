/// <summary>
/// Shows a battle panel with a skill's name, its target type and its area grid, and plays a grid
/// animation to match. SetComponent must run first: it finds the three text labels and the grid
/// animator by child name, then hides the panel. SetSkill fills the labels from the skill's ability
/// info, queues an Animator state hash and shows the panel. Update plays the queued hash only after
/// a short frame delay, then clears it back to -1, and it closes the panel every frame while
/// m_bCloseUpdate is set through SetCloseUpdate.
/// </summary>
public class Battle_Skill_Name_Dlg_UGUI : Form_UGUI
{
	UnityEngine.UI.Text m_aoeText;
	UnityEngine.UI.Text m_skillNameText;
	UnityEngine.UI.Text m_targetInfoText;
	UnityEngine.Animator m_gridAnimator;
	/// <summary>
	/// Counts Update calls since the last PlayAnimation request; it is reset to zero there and
	/// again after the clip plays.
	/// </summary>
	int numFrames;
	public bool m_bCloseUpdate;
	/// <summary>
	/// -1 means nothing is waiting to play; any other value is an Animator state hash that Update
	/// has not played yet.
	/// </summary>
	private int currentHash = -1;


	/// <summary>
	/// These hashes are computed once, so Play receives an int and the state names are not hashed
	/// on every call.
	/// </summary>
	static readonly int gridAllName = UnityEngine.Animator.StringToHash( "active_grid_all" );
	static readonly int gridRowName = UnityEngine.Animator.StringToHash( "active_grid_row" );
	static readonly int gridColumnName = UnityEngine.Animator.StringToHash( "active_grid_column" );
	static readonly int gridCrossName = UnityEngine.Animator.StringToHash( "active_grid_cross" );
	static readonly int gridSingleName = UnityEngine.Animator.StringToHash( "active_grid_single" );

	public override void InitializeComponent()
	{
		InstantiatePanel( "Mobile/GUI/Battle/Active", FormLayer_UGUI.MAIN );
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
	}

	public override void SetComponent()
	{
		// Passing true includes inactive children, so the labels are found even though the panel
		// is hidden.
		UnityEngine.Transform[] RoomInfoDlgChilds = Panel.GetComponentsInChildren<UnityEngine.Transform>( true );

		// If several children share one of these names, the last one visited is the one kept.
		foreach( UnityEngine.Transform Tf in RoomInfoDlgChilds )
		{
			switch( Tf.name )
			{
				case "aoe_lbl": m_aoeText = Tf.GetComponent<UnityEngine.UI.Text>(); break;
				case "active_txt": m_skillNameText = Tf.GetComponent<UnityEngine.UI.Text>(); break;
				case "active_lbl": m_targetInfoText = Tf.GetComponent<UnityEngine.UI.Text>(); break;
				case "selected": m_gridAnimator = Tf.GetComponent<UnityEngine.Animator>(); break;		// Animation on the grid
			}
		}

		if ( m_gridAnimator != null )
			m_gridAnimator.StopPlayback();

		// The panel starts hidden, and SetSkill shows it once a skill has been filled in.
		Panel.SetActive( false );
	}

	/// <summary>
	/// This only records the request; the Animator plays it later in Update.
	/// </summary>
	void PlayAnimation( int hashName )
	{
		currentHash = hashName;
		numFrames = 0;		// Adding a wait timer to ensure that each of the animation is in effect
	}

    public override void Update()
    {
		base.Update();

		// Hacky way to ensure the little square grid reset (when looping) and so that the animation is consistent
		if ( currentHash != -1 )
        {
			// Trace: PlayAnimation sets numFrames to 0, the next Update raises it to 1, the one
			// after raises it to 2, and the third Update sees 2 > 1 and plays.
			if( numFrames > 1 )
			{
				m_gridAnimator.Play( currentHash );
				numFrames = 0;
				currentHash = -1;
			}
			else
			{
				numFrames++;
			}
		}

		// Because this is checked every frame, the panel closes on each Update while the flag is
		// true, even right after Show.
		if (m_bCloseUpdate)
		{
			Close();
		}
    }

	public void SetCloseUpdate (bool bSkillNameType)
	{
		m_bCloseUpdate = bSkillNameType;
	}

	public void SetSkill( NkBattleChar pkTarget, int BattleSkillUnique )
	{
		// A null target stops the method before anything changes; otherwise the target itself is
		// not read.
		if ( null == pkTarget ) return;

		ABILITY_INFO pkSkill = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo( BattleSkillUnique );

		// If any label, the animator or the ability info is missing, nothing is written and the
		// panel stays hidden.
		if( null != m_skillNameText && null != m_aoeText && null != m_targetInfoText && null != m_gridAnimator && null != pkSkill )
		{
			// 스킬 이름 기입
			m_skillNameText.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName( pkSkill.m_nSkillUnique );

			// 스킬 타겟 타입 설명 기입
			switch( (GAME.eBATTLE_BATTLESKILL_TARGETTYPE)pkSkill.GetTargetType() )
			{
				case GAME.eBATTLE_BATTLESKILL_TARGETTYPE.RANGE:				// Single Range			( 740 )
					m_targetInfoText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify( "740" );
					m_targetInfoText.color = UnityEngine.Color.green;
					break;
				case GAME.eBATTLE_BATTLESKILL_TARGETTYPE.ATTACK:			// Single Melee			( 741 )
					m_targetInfoText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify( "741" );
					m_targetInfoText.color = UnityEngine.Color.green;
					break;
				case GAME.eBATTLE_BATTLESKILL_TARGETTYPE.ATTACK_ALL:		// Multiple Melee		( 742 )
					m_targetInfoText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify( "742" );
					m_targetInfoText.color = UnityEngine.Color.green;
					break;
				case GAME.eBATTLE_BATTLESKILL_TARGETTYPE.RANGE_ALL:			// Multiple Range		( 743 )
					m_targetInfoText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify( "743" );
					m_targetInfoText.color = UnityEngine.Color.green;
					break;
				// This covers every target type not listed above, and it is the only case shown in
				// red.
				default:													// No Target			( 744 )
					m_targetInfoText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify( "744" );
					m_targetInfoText.color = UnityEngine.Color.red;
					break;
			}

			// 전체 타겟의 경우, 남은 팀원들 전부를 잡아줌
			switch( (GAME.E_ATTACK_GRID_TYPE)pkSkill.GetGridType() )
			{
				case GAME.E_ATTACK_GRID_TYPE.ALL:
					m_aoeText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "2394" );
					PlayAnimation( gridAllName );
					break;
				case GAME.E_ATTACK_GRID_TYPE.ROW:
					m_aoeText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "2396" );
					PlayAnimation( gridRowName );
					break;
				case GAME.E_ATTACK_GRID_TYPE.COLUMN:
					m_aoeText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "2395" );
					PlayAnimation( gridColumnName );
					break;
				case GAME.E_ATTACK_GRID_TYPE.CROSS:
					m_aoeText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "2397" );
					PlayAnimation( gridCrossName );
					break;
				case GAME.E_ATTACK_GRID_TYPE.NONE:			// Appear when showing the single target (one big square) ( 2398 )
					m_aoeText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "2398" );
					// The single-square state plays at once, and the same hash is also queued, so
					// it plays again after the frame delay.
					m_gridAnimator.Play( gridSingleName );
					PlayAnimation( gridSingleName );		// One frame behind to remove the other little squares						
					break;
				// Default to show single target first
				default:
					// An unknown grid type falls back to the same text and animation as NONE and
					// also logs an error.
					m_aoeText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "2398" );
					PlayAnimation( gridSingleName );			
					UnityEngine.Debug.LogError( "Unknown grid target type! [" + (GAME.E_ATTACK_GRID_TYPE)pkSkill.GetGridType() + "]" );
					break;
			}
			

			// Show runs only after the labels are set and the grid animation is queued.
			Show();
		}
	}
}
