/*
 * Drives one battle character's Animator: fires idle, run, attack, hit and victory triggers, runs
 * timed death and scripted skill sequences with an optional camera animator, and reacts to clip
 * events that spawn effects, projectiles, sounds and damage. Update ties this together each frame:
 * it times attacks, skills and deaths against clip lengths, drains the frame-delayed animation
 * queue, and moves a skill through init, per-frame update and cleanup. A casting character holds
 * its target's CharacterAnimator and writes the target's fields directly, so caster and target are
 * set up and torn down together.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

#region Data Classes

public class CharacterAnimator : MonoBehaviour
{
	#region Animation Toggles
	/// <summary>
	/// ApplyAnimationSpeed reads SpeedUpRunAnim and SpeedUpAttackAnim: when one of them is false,
	/// that clip ignores AnimationSpeed and uses a fixed rate instead.
	/// </summary>
	public bool SpeedUpIntroIdleAnim = true;
	public bool SpeedUpIdleAnim = true;
	public bool SpeedUpRunAnim = true;
	public bool SpeedUpAttackAnim = true;
	private float _masterSpeed = 1.0f;
	/// <summary>
	/// Setting the speed re-applies it through ApplyAnimationSpeed for the trigger now playing, so
	/// Idle, Run, Attack and Victory keep their own rates, while the camera animator gets the raw
	/// value. The setter uses _animator, which Start assigns before it first sets this property.
	/// </summary>
	public float AnimationSpeed
	{
		get { return _masterSpeed; }
		set
		{
			_masterSpeed = value;
			ApplyAnimationSpeed( _currentAnim );
			if ( _camAnimator != null )
			{
				_camAnimator.speed = _masterSpeed;
			}
		}
	}
	#endregion

	#region Constants
	public static readonly float GroundEffectBias = 0.075f;
	/// <summary>
	/// Keys into the character's AnimatorOverrideController; the indexer returns the clip now
	/// mapped to that name, and its length in seconds times attacks, skills and deaths.
	/// </summary>
	public static readonly string AttackAnimName = "default_attack_01";
	public static readonly string ExecuteAnimName = "default_execute_01";
	public static readonly string ExecutedAnimName = "default_executed_01";
	public static readonly string Skill1AnimName = "default_skill_01";
	public static readonly string Skill2AnimName = "default_skill_02";
	public static readonly string Skill1TargetAnimName = "default_skill_01_target";
	public static readonly string Skill2TargetAnimName = "default_skill_02_target";
	public static readonly string DeathAnimName = "default_die_01";

	/// <summary>
	/// Camera state played by EndCameraAnim to leave any skill or shake animation.
	/// </summary>
	public static readonly string DefaultCameraState = "Base.dummy";
	/// <summary>
	/// AbortSkill makes an execution target hold this state as its death pose.
	/// </summary>
	public static readonly string ExecutionDeathLockName = "Base.Executed";

	private const float _staticLayerWeight = 0.6f;
	private const float _staticLayerTransitionSpeed = 0.5f;
	private const float _staticLayerTransitionTime = 0.3f;
	private static readonly float SkillEndBuffer = 0.05f;
	#endregion

	#region Inspector Settings
	public GameObject Target;

	public SkillBehavior Skill1Behavior;
	public SkillBehavior Skill2Behavior;

	/// <summary>
	/// Serialized event records; GenerateEvents turns each into a CharacterAnimatorEvent at Start,
	/// and AddEvent or RemoveEvent keep this list in step with _clipEvents afterwards.
	/// </summary>
	public List<EventData> Events;

	public bool HideSkill1Target;
	public bool HideSkill2Target;

	/// <summary>
	/// Read by RotateProp whenever SwapHands moves a weapon to the other hand.
	/// </summary>
	public WeaponAxis WeaponMirrorAxis;
	public bool InvertWeaponWhenMirrored;
	#endregion

	#region Private Animation Fields
	// animator
	private int _deadParam = -1;
	/// <summary>
	/// Frames left before SkillInit plays the skill: StartSkill sets 2, the first Update lowers it
	/// to 1, the second to 0 and calls SkillInit, so the skill state starts two frames after the
	/// request.
	/// </summary>
	private int _skillTimer = -1;
	private int _camExecuteParam = -1;

	private Animator _animator;
	private Animator _camAnimator;

	//cached transforms
	private Vector3 _oldCameraPosition;
	/// <summary>
	/// Main camera pose saved before a skill or shake takes over the camera; EndCameraAnim restores
	/// it and CameraShakeUpdate offsets from it.
	/// </summary>
	private Vector3 _oldCameraRotation;

	// animation stuff
	private bool _attackAnimStarted;
	/// <summary>
	/// True at rest; an Attack trigger or a Gear skill clears it and FinishAttack sets it again,
	/// and PlayAnimation drops requests while it is false.
	/// </summary>
	private bool _attackFinished = true;
	private Vector3 _originalPosition = new Vector3();
	private Quaternion _originalRotation = new Quaternion();
	private Vector3 _originalTargetRotation = new Vector3();
	private Vector3 _originalTargetPosition = new Vector3();
	private Vector3 _originalTargetRootPosition = new Vector3();
	/// <summary>
	/// Set only for SyncedAnim skills with a target; SkillUpdate then keeps the caster glued to the
	/// target and SkillCleanup puts the target's pose back.
	/// </summary>
	private bool _needsPositionRestoreAfterSkill = false;

	private int _dmgTypeParam = -1;
	private int _criDmgTypeParam = -1;

	/// <summary>
	/// True when an enemy-side caster runs a Skill1 or Skill2 whose camera clip is custom; selects
	/// the *Mirror states and flips the camera and hands.
	/// </summary>
	private bool _mirrorSkill = false;

	/// <summary>
	/// Shared counter; each Start takes the next value, so the first character gets 1.
	/// </summary>
	private static int _idTracker;
	private int _id;

	/// <summary>
	/// Projectiles fired by this character's events; if the attack clip ends while any are in
	/// flight, _waitingForProjectiles defers FinishAttack until OnProjectileImpact empties the
	/// list.
	/// </summary>
	private List<VfxProjectile> _activeProjectiles = new List<VfxProjectile>();
	private bool _waitingForProjectiles = false;

	/// <summary>
	/// Event tags of effects started by PlayVfx: grounded ones go to the stop list and are
	/// force-deleted by ClearEventEffects, the rest only have their tags forgotten there.
	/// </summary>
	private List<string> _eventFxToStop = new List<string>();
	private List<string> _eventFxToClear = new List<string>();

	/// <summary>
	/// Effects made persistent on this character while it was a skill target; OnDestroy releases
	/// and deletes them.
	/// </summary>
	private List<uint> _persistentFx = new List<uint>();
	#endregion

	#region Base 3D Object Data
	// animation stuff
	private Transform _prop1Transform;
	private Transform _prop2Transform;

	private Transform _hand1Transform;
	private Transform _hand2Transform;

	private int _idleHash = -1;
	/// <summary>
	/// Objects under the prop and hand bones that were active when FindPropBones ran, plus those
	/// from AddProp; ResetProps on Idle makes exactly these active again.
	/// </summary>
	private List<GameObject> _props = new List<GameObject>();

	/// <summary>
	/// Trigger enum to Animator trigger hash, filled in Start; PlayAnimation logs an error for a
	/// trigger not in this map, and Die is handled before the lookup.
	/// </summary>
	private Dictionary<AnimationTrigger, int> _animationTriggers = new Dictionary<AnimationTrigger, int>();
	private int _staticLayerId = -1;
	private float _animStartTime;

	private Dictionary<string, string> _clipMap = new Dictionary<string, string>();

	/// <summary>
	/// Frames Update keeps the death pose playing at speed before freezing it; AbortSkill sets 2 on
	/// an execution target.
	/// </summary>
	private int _deathDisableDelay = 0;
	private string _deathAnimName;

	private NkBattleChar _battleChar;
	#endregion

	#region Skill State Data
	private bool _performingSkill;
	private bool _usingSkillCamera;
	private bool _cameraShake;
	private bool _shakeStarted;
	private string _shakeAnimName;
	/// <summary>
	/// Frames CameraShakeUpdate waits before it checks the shake state, giving the camera animator
	/// time to enter it.
	/// </summary>
	private int _shakeDelay = 1;
	private Transform _skillCameraTransform;

	private bool _isSkillTarget;
	/// <summary>
	/// Override key of the target's reaction clip for the running skill, also used to restore it in
	/// SkillCleanup.
	/// </summary>
	private string _targetAnimState = string.Empty;

	/// <summary>
	/// A Die request that arrived while this character was a skill target; SkillCleanup replays it
	/// one frame after the skill ends.
	/// </summary>
	private bool _needsToDie;
	private CharacterAnimator _skillTarget;
	/// <summary>
	/// The target's own reaction clip, saved before the caster's clip replaces it and put back in
	/// SkillCleanup for non-execution skills.
	/// </summary>
	private AnimationClip _oldTargetClip;

	/// <summary>
	/// Set by FinishSkill; the next Update runs SkillCleanup instead of SkillUpdate.
	/// </summary>
	private bool _waitForSkillEnd;
	#endregion

	#region Skill Data
	/// <summary>
	/// Clip length in seconds at speed 1; Update divides it by AnimationSpeed, so a 2.4 s clip at
	/// speed 2 ends 1.2 s after _animStartTime.
	/// </summary>
	private float _currentSkillTime;
	private string _skillAnimation;
	private string _skillTargetAnimation;
	private SkillType _skillType;
	private string _skillCameraAnimName;
	private SkillBehavior _activeSkillBehavior;
	/// <summary>
	/// One-shot override for the next PlayHitAnimation, consumed there or cleared by HandleHitAnim.
	/// </summary>
	private AnimationTrigger _nextHitAnimation = AnimationTrigger.None;
	#endregion

	#region Layer Animation Data
	/// <summary>
	/// BlendPoses moves the Static layer weight by _staticLayerDelta per second while
	/// _staticLayerTransitionTimer stays above zero.
	/// </summary>
	private float _currentStaticLayerWeight;
	private float _staticLayerDelta;
	private float _staticLayerTransitionTimer;

	/// <summary>
	/// Event tag to effect id; a later effect under the same tag replaces the stored id, so only
	/// the newest one can be stopped by tag.
	/// </summary>
	private Dictionary<string, uint> _activeTargetFx = new Dictionary<string, uint>();
	private Dictionary<string, uint> _activeTriggerFx = new Dictionary<string, uint>();
	#endregion

	#region Animation Queue Data
	/// <summary>
	/// Last trigger fired; ResetTriggers sets None so a following Idle or Run is not mistaken for a
	/// repeat.
	/// </summary>
	private AnimationTrigger _currentAnim = AnimationTrigger.Idle;
	private List<QueuedAnimation> _queuedAnimations = new List<QueuedAnimation>();
	/// <summary>
	/// A delayed request: currentFrame grows once per Update and the animation plays when it
	/// exceeds framesToDelay, so a delay of 1 plays on the second Update.
	/// </summary>
	private class QueuedAnimation
	{
		public AnimationTrigger anim;
		public int framesToDelay;
		public int currentFrame;
	}
	#endregion

	/// <summary>
	/// Clip to its events; RefreshEvents rebuilds each clip's AnimationEvent array from these
	/// lists.
	/// </summary>
	private Dictionary<AnimationClip, List<CharacterAnimatorEvent>> _clipEvents = new Dictionary<AnimationClip, List<CharacterAnimatorEvent>>();

	/// <summary>
	/// Death ends when both the clip-length timer (_deathTimeFinished) and the state's normalized
	/// time (_deathAnimFinished) say so; then Update sets _needsDeathDisable so the finish runs
	/// once.
	/// </summary>
	private bool _deathTimeFinished = false;
	private bool _deathAnimFinished = false;
	private bool _needsDeathDisable = false;
	private bool _dead = false;

	/// <summary>
	/// OnDeathAnimFinished picks FrameAfterSkill when set, otherwise FrameBattleWave.
	/// </summary>
	[HideInInspector] public bool Hidden = false;
	/// <summary>
	/// Filled by HideProps and emptied by ShowProps.
	/// </summary>
	private List<GameObject> _propsToShow = new List<GameObject>();

	/// <summary>
	/// Extra characters hit by the current skill, from the grid manager in StartSkill; used for
	/// multi-target effects and hit animations and cleared when an attack finishes with no
	/// projectiles left.
	/// </summary>
	private List<NkBattleChar> _additionalSkillTargets;

	/// <summary>
	/// Returns false on every call.
	/// </summary>
	public static bool IsEventEditorActive()
	{
		return false;
	}

	private bool _running = false;
	/// <summary>
	/// Counts footstep sounds playing across all characters; OnEvent plays new ones only below
	/// MaxNumFootsteps, and the finish callback lowers it.
	/// </summary>
	private static int s_footstepCount = 0;

	#region Retargeting Members
	/// <summary>
	/// Held on a skill target: its pelvis bone, that bone's start position and the caster/target
	/// scale ratio, from which LateUpdate derives _retargetingCorrection.
	/// </summary>
	private Vector3 _skillStartPos;
	private float _targetScaleRatio;
	private Vector3 _targetRootPos;
	private Transform _targetRootBone;
	private Vector3 _retargetingCorrection;
	#endregion

	#region Getters
	public Animator Animator { get { return _animator; } }
	public Transform SkillCameraTransform { get { return _skillCameraTransform; } }
	public List<NkBattleChar> AdditionalSkillTargets { get { return _additionalSkillTargets; } }
	public bool IsSkillTarget { get { return _isSkillTarget; } }
	/// <summary>
	/// Also reports true while a skill runs.
	/// </summary>
	public bool AttackFinished { get { return _attackFinished || _performingSkill; } }
	public SkillBehavior ActiveSkillBehavior { get { return _activeSkillBehavior; } }
	#endregion

	#region Public Animation Methods
	/// <summary>
	/// Sets the reference only; unlike StartSkill it leaves the target's _isSkillTarget unchanged.
	/// </summary>
	public void SetTarget( CharacterAnimator target )
	{
		_skillTarget = target;
	}

	public void SetOnHitAnimation( AnimationTrigger anim )
	{
		_nextHitAnimation = anim;
	}

	/// <summary>
	/// Requests are dropped, not queued, while a skill or attack runs, or the character is dead or
	/// has a pending death; a delayed request is queued without further checks and passes through
	/// all of them again when it fires.
	/// </summary>
	public void PlayAnimation( AnimationTrigger animTrigger, int numFramesToDelay = 0 )
	{
		if ( _animator == null ) { return; }

		if ( _performingSkill || !_attackFinished || _dead || _needsToDie )
		{
			return;
		}

		if ( numFramesToDelay > 0 )
		{
			QueuedAnimation queued = new QueuedAnimation();
			queued.anim = animTrigger;
			queued.framesToDelay = numFramesToDelay;
			queued.currentFrame = 0;
			_queuedAnimations.Add( queued );
			return;
		}

		// Death is a bool, not a trigger: it sets Dead and times the death clip like an attack. A
		// skill target only records the request so the synced skill pose is not broken.
		if ( animTrigger == AnimationTrigger.Die )
		{
			if ( !_isSkillTarget )
			{
				ResetTriggers();
				_dead = true;
				_animator.SetBool( _deadParam, true );

				_animStartTime = Time.time;
				AnimatorOverrideController clipOverrides = _animator.runtimeAnimatorController as AnimatorOverrideController;
				// Requires the controller to be an AnimatorOverrideController; the death timer
				// starts from the overriding clip's length.
				_currentSkillTime = clipOverrides[ DeathAnimName ].length;
				_deathAnimName = DeathAnimName;
			}
			else
			{
				_needsToDie = true;
			}
			return;
		}

		// set the value of the damage animation type
		if ( animTrigger == AnimationTrigger.Damage )
		{
			// Integer Random.Range excludes its upper bound, so the Animator picks one of four
			// damage variants, 0 to 3.
			_animator.SetInteger( _dmgTypeParam, UnityEngine.Random.Range( 0, 4 ) );
		}
		else if ( animTrigger == AnimationTrigger.CriDamage )
		{
			_animator.SetInteger( _criDmgTypeParam, UnityEngine.Random.Range( 0, 4 ) );
		}

		// Speed is applied before the repeat check, so a repeated Idle or Run still refreshes its
		// rate.
		ApplyAnimationSpeed( animTrigger );

		if ( animTrigger == AnimationTrigger.Run || animTrigger == AnimationTrigger.Idle)
		{
			// Only Idle and Run are skipped when repeated; every other trigger fires again.
			if ( _currentAnim == animTrigger ) { return; }
		}
		int animId;

		if ( _animationTriggers.TryGetValue( animTrigger, out animId ) )
		{
			if ( animTrigger == AnimationTrigger.Attack )
			{
				// Starts the attack timer; Update calls OnAttackAnimFinished once the clip length
				// divided by AnimationSpeed has passed.
				_attackFinished = false;
				_animStartTime = Time.time;
				AnimatorOverrideController clipOverrides = _animator.runtimeAnimatorController as AnimatorOverrideController;
				_currentSkillTime = clipOverrides[ AttackAnimName ].length;
			}
			else if ( animTrigger == AnimationTrigger.Idle )
			{
				// Going to Idle restores the props recorded in _props, which events or HideProps
				// may have hidden.
				ResetProps();
			}
			// Clears every pending trigger so only this one fires; it sets _currentAnim to None,
			// which the next line overwrites.
			ResetTriggers();
			_currentAnim = animTrigger;
			_animator.SetTrigger( animId );
		}
		else
		{
			Debug.LogError( "Failed to play animation " + animTrigger.ToString() );
		}
	}

	/// <summary>
	/// Starts from AnimationSpeed; Idle and Victory use Battle.DefaultGameSpeed; Run and Attack
	/// with their toggle off use Battle.SpeedUpAmount when the game is sped up, else 1.5 for Run
	/// and 1.0 for Attack. With AnimationSpeed 2, SpeedUpRunAnim false and no speed-up, running
	/// plays at 1.5. None and other triggers keep AnimationSpeed.
	/// </summary>
	private void ApplyAnimationSpeed( AnimationTrigger animTrigger)
	{
		bool sped_up = false;
		float amount = 1.0f;
		sped_up = Battle.BATTLE.IsGameSpedUp;
		amount = Battle.SpeedUpAmount;
		float speed = AnimationSpeed;
		// Reset on every call so it is true only after a Run.
		_running = false;
		switch ( animTrigger )
		{
			case AnimationTrigger.Idle:
				speed = Battle.DefaultGameSpeed;
				break;
			case AnimationTrigger.Run:
				_running = true;
				if ( !SpeedUpRunAnim ) { speed = sped_up ? amount : 1.5f; }
				break;
			case AnimationTrigger.Attack:
				if ( !SpeedUpAttackAnim ) { speed = sped_up ? amount : 1.0f; }
				break;
			case AnimationTrigger.Victory:
				speed = Battle.DefaultGameSpeed;
				break;
		}
		_animator.speed = speed;
	}

	public void PlayAttackAnimation() { PlayAnimation( AnimationTrigger.Attack ); }
	public void PlayVictoryAnimation() { PlayAnimation( AnimationTrigger.Victory ); }
	public void PlayIntro() { Debug.LogError( "Intro Idle is not a thing" ); PlayAnimation( AnimationTrigger.Idle ); }
	public void PlayIdle() { PlayAnimation( AnimationTrigger.Idle ); }

	/// <summary>
	/// A pending override is consumed here: a Damage override adds a camera shake and picks the
	/// crit variant, other overrides play as set. With no override plain Damage plays, with no
	/// shake and crit ignored.
	/// </summary>
	public void PlayHitAnimation(bool crit)
	{
		if ( _nextHitAnimation != AnimationTrigger.None )
		{
			if ( _nextHitAnimation == AnimationTrigger.Damage )
			{
				if(Battle.BATTLE != null)
					Battle.BATTLE.CameraShake( crit ? CameraShakeType.CriticalDamage : CameraShakeType.RegularDamage );
				PlayAnimation( crit ? AnimationTrigger.CriDamage : AnimationTrigger.Damage );
			}
			else
			{
				PlayAnimation( _nextHitAnimation );
			}
			_nextHitAnimation = AnimationTrigger.None;
		}
		else
		{
			PlayAnimation( AnimationTrigger.Damage );
		}
	}

	/// <summary>
	/// Searches direct children only and returns the first match, or null.
	/// </summary>
	public Transform FindTransform( Transform root, string name )
	{
		foreach ( Transform child in root )
		{
			if ( child.name == name )
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Depth-first: each child's own name is checked before its subtree and before the next
	/// sibling; the root itself is never compared. Returns null when nothing matches.
	/// </summary>
	public static Transform FindChildTransform( Transform root, string name )
	{
		foreach ( Transform child in root )
		{
			if ( child.name == name )
			{
				return child;
			}
			Transform grandchild = FindChildTransform( child, name );
			if ( grandchild != null )
			{
				return grandchild;
			}
		}
		return null;
	}

	/// <summary>
	/// Reparents the child and snaps it to the parent's world position and rotation.
	/// </summary>
	private void AttachItemToParent( Transform child, Transform parent )
	{
		child.parent = parent;
		child.position = parent.position;
		child.rotation = parent.rotation;
	}

	public float GetSkillTime()
	{
		return _currentSkillTime;
	}
	#endregion
	#region Base Character Methods
	/// <summary>
	/// Order matters: the Animator is fetched first because the hashes, events and the
	/// AnimationSpeed setter at the end all use it, and the camera animator must be found before
	/// that setter copies the speed to it.
	/// </summary>
	private void Start()
	{
		_animator = gameObject.GetComponent<Animator>();

		_id = ++_idTracker;

		_staticLayerId = _animator.GetLayerIndex( "Static" );

		_deadParam = Animator.StringToHash( "Dead" );
		_camExecuteParam = Animator.StringToHash( "Execute" );
		_dmgTypeParam = Animator.StringToHash( "DamageType" );
		_criDmgTypeParam = Animator.StringToHash( "CriDamageType" );

		_idleHash = Animator.StringToHash( "Idle" );

		// get all animation triggers
		_animationTriggers.Add( AnimationTrigger.Idle, Animator.StringToHash( "Idle" ) );
		_animationTriggers.Add( AnimationTrigger.Run, Animator.StringToHash( "Run" ) );
		_animationTriggers.Add( AnimationTrigger.Attack, Animator.StringToHash( "Attack" ) );
		_animationTriggers.Add( AnimationTrigger.Damage, Animator.StringToHash( "Damage" ) );
		_animationTriggers.Add( AnimationTrigger.CriDamage, Animator.StringToHash( "CriDamage" ) );
		_animationTriggers.Add( AnimationTrigger.Victory, Animator.StringToHash( "Victory" ) );


		// A child named camera_anim holds the skill camera rig; without it no skill uses the
		// camera and camera shakes are not available.
		Transform camAnim = FindChildTransform( gameObject.transform, "camera_anim" );
		if ( camAnim != null )
		{
			_camAnimator = camAnim.gameObject.GetComponent<Animator>();
			_skillCameraTransform = camAnim;
		}

		if ( null != _animator.runtimeAnimatorController )
		{
			// Clips marked legacy cannot be driven by an Animator, so every clip of the controller
			// is switched off legacy before events are attached.
			foreach ( AnimationClip clip in _animator.runtimeAnimatorController.animationClips )
			{
				clip.legacy = false;
			}
			GenerateEvents();
		}

		FindPropBones();
		Transform nodes = FindChildTransform( gameObject.transform, "all_nodes" );
		if(nodes != null)
		{
			// Logs when the local x plus z of all_nodes exceeds 0.001; the next line then zeroes x
			// and z, taking y from the node's world position.
			if(nodes.localPosition.x + nodes.localPosition.z > 0.001f)
			{
				Debug.LogError( gameObject.name + " all_nodes is offset from the character: " + nodes.localPosition );
			}
			nodes.localPosition = new Vector3( 0, nodes.position.y, 0 );
		}
		AnimationSpeed = Battle.DefaultGameSpeed;
	}

	/// <summary>
	/// Records which objects under the two prop bones and two hand bones are active now; a prop
	/// bone parented under a hand is not itself counted as a prop.
	/// </summary>
	private void FindPropBones()
	{
		_props.Clear();
		_prop1Transform = FindChildTransform( gameObject.transform, "Bone01 Prop1" );
		_prop2Transform = FindChildTransform( gameObject.transform, "Bone01 Prop2" );
		_hand1Transform = FindChildTransform( gameObject.transform, "Bone01 R Hand" );
		_hand2Transform = FindChildTransform( gameObject.transform, "Bone01 L Hand" );
		if ( _prop1Transform != null ) foreach ( Transform prop in _prop1Transform )
		{
			if ( prop.gameObject.activeInHierarchy )
			{
				_props.Add( prop.gameObject );
			}
		}
		if ( _prop2Transform != null ) foreach ( Transform prop in _prop2Transform )
		{
			if ( prop.gameObject.activeInHierarchy )
			{
				_props.Add( prop.gameObject );
			}
		}
		if ( _hand1Transform != null ) foreach(Transform hand1Node in _hand1Transform)
		{
			if(hand1Node.gameObject.activeInHierarchy && _prop1Transform != hand1Node)
			{
				_props.Add( hand1Node.gameObject );
			}
		}
		if ( _hand2Transform != null ) foreach ( Transform hand1Node in _hand2Transform )
		{
			if ( hand1Node.gameObject.activeInHierarchy && _prop2Transform != hand1Node )
			{
				_props.Add( hand1Node.gameObject );
			}
		}
	}

	/// <summary>
	/// Sets each child of the prop and hand bones active exactly when it is in _props, matching by
	/// GameObject, so props moved between bones by SwapHands are still found; prop bones under the
	/// hands are left alone.
	/// </summary>
	private void ResetProps()
	{
		if ( _prop1Transform != null ) foreach ( Transform prop in _prop1Transform )
		{
			bool shouldBeActive = _props.Contains( prop.gameObject );
			if ( prop.gameObject.activeInHierarchy != shouldBeActive )
			{
				prop.gameObject.SetActive( shouldBeActive );
			}
		}
		if ( _prop2Transform != null ) foreach ( Transform prop in _prop2Transform )
		{
			bool shouldBeActive = _props.Contains( prop.gameObject );
			if ( prop.gameObject.activeInHierarchy != shouldBeActive )
			{
				prop.gameObject.SetActive( shouldBeActive );
			}
		}
		if ( _hand1Transform != null ) foreach ( Transform prop in _hand1Transform )
		{
			bool shouldBeActive = _props.Contains( prop.gameObject );
			if ( prop.gameObject.activeInHierarchy != shouldBeActive && _prop1Transform != prop )
			{
				prop.gameObject.SetActive( shouldBeActive );
			}
		}
		if ( _hand2Transform != null ) foreach ( Transform prop in _hand2Transform )
		{
			bool shouldBeActive = _props.Contains( prop.gameObject );
			if ( prop.gameObject.activeInHierarchy != shouldBeActive && _prop2Transform != prop )
			{
				prop.gameObject.SetActive( shouldBeActive );
			}
		}
	}

	/// <summary>
	/// Duplicates are ignored, so ResetProps sees each object once.
	/// </summary>
	public void AddProp( GameObject propObj )
	{
		if ( !_props.Contains( propObj ) )
		{
			_props.Add( propObj );
		}
	}

	public void RemoveProp( GameObject propObj )
	{
		_props.Remove( propObj );
	}

	/// <summary>
	/// Any argument that is not an NkBattleChar leaves _battleChar null.
	/// </summary>
	public void SetBattleChar( object battleChar )
	{
		_battleChar = battleChar as NkBattleChar;
	}

	/// <summary>
	/// True only when the camera animator has a custom clip for this skill's camera state; a
	/// missing clip, or one whose name still contains default, means the base clip was not
	/// overridden.
	/// </summary>
	public bool SkillUsesCamera( SkillType type )
	{
		string cameraAnimationName = string.Empty;
		switch ( type )
		{
			case SkillType.Execution:
				cameraAnimationName = "default_execution";
				break;
			case SkillType.Skill1:
				cameraAnimationName = "default_skill1";
				break;
			case SkillType.Skill2:
				cameraAnimationName = "default_skill2";
				break;
		}

		if ( _camAnimator == null ) { return false; }
		AnimatorOverrideController clipOverrides = _camAnimator.runtimeAnimatorController as AnimatorOverrideController;
		AnimationClip clip = clipOverrides[ cameraAnimationName ];
		if ( clip == null || clip.name.Contains( "default" ) )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sets up a skill but plays nothing yet: Update runs SkillInit two frames later. Gear skills,
	/// and skills without a custom character clip, leave skill mode at once.
	/// </summary>
	public void StartSkill( SkillType type, bool animateCamera, CharacterAnimator target, int skillUnique )
	{
		// prepare
		ResetTriggers();
		// Set first so PlayAnimation ignores requests from here on.
		_performingSkill = true;
		_usingSkillCamera = animateCamera && _camAnimator != null;
		_skillType = type;

		// get the override clip, and then load it into memory (by accessing the animator)
		AnimatorOverrideController clipOverrides = _animator.runtimeAnimatorController as AnimatorOverrideController;
		string cameraAnimationName = string.Empty;
		AnimationClip characterAnimation = null;
		// Only enemies mirror, and only for skills with a custom camera clip; Execution turns it
		// off again below.
		_mirrorSkill = _battleChar.Ally == eBATTLE_ALLY.BATTLE_ALLY_ENEMY;
		if ( !SkillUsesCamera( type ) )
		{
			_mirrorSkill = false;
		}
		switch ( type )
		{
			case SkillType.Execution:
				_skillAnimation = "Base.Execute";
				_skillTargetAnimation = "Base.Executed";
				_skillCameraAnimName = "Base.execution";
				characterAnimation = clipOverrides[ ExecuteAnimName ];
				_targetAnimState = ExecutedAnimName;
				cameraAnimationName = "default_execution";
				_activeSkillBehavior = SkillBehavior.SyncedAnim;
				_currentSkillTime = clipOverrides[ ExecuteAnimName ].length;
				_mirrorSkill = false;
				break;
			case SkillType.Skill1:
				_skillAnimation = _mirrorSkill ? "Base.Skill1Mirror" : "Base.Skill1";
				_skillTargetAnimation = _mirrorSkill ? "Base.Skill1TargetMirror" : "Base.Skill1Target";
				_skillCameraAnimName = "Base.skill1";
				characterAnimation = clipOverrides[ _mirrorSkill ? Skill1AnimName + "_mirror" : Skill1AnimName ];
				_targetAnimState = _mirrorSkill ? Skill1TargetAnimName + "_mirror" : Skill1TargetAnimName;
				cameraAnimationName = "default_skill1";
				_activeSkillBehavior = Skill1Behavior;
				// The timer uses the unmirrored clip's length even when the mirrored state plays.
				_currentSkillTime = clipOverrides[ Skill1AnimName ].length;
				break;
			case SkillType.Skill2:
				_skillAnimation = _mirrorSkill ? "Base.Skill2Mirror" : "Base.Skill2";
				_skillTargetAnimation = _mirrorSkill ? "Base.Skill2TargetMirror" : "Base.Skill2Target";
				_skillCameraAnimName = "Base.skill2";
				characterAnimation = clipOverrides[ _mirrorSkill ? Skill2AnimName+"_mirror" : Skill2AnimName];
				_targetAnimState = _mirrorSkill ? Skill2TargetAnimName + "_mirror" : Skill2TargetAnimName;
				cameraAnimationName = "default_skill2";
				_activeSkillBehavior = Skill2Behavior;
				_currentSkillTime = clipOverrides[ Skill2AnimName ].length;
				break;
		}

		if(target != null)
		{
			// The grid manager returns the other characters hit, from the target's side, start
			// position, grid index and skill id.
			_additionalSkillTargets = Battle.BATTLE.GRID_MANAGER.GetSkillTargets( target._battleChar.Ally, target._battleChar.GetStartPosIndex(), target._battleChar.GridIndex, skillUnique );
		}

		// Gear skills play no animation: effects run now and the coroutine finishes the attack at
		// end of frame. _attackFinished is cleared so FinishAttack does not return early.
		if ( type == SkillType.Gear )
		{
			_performingSkill = false;
			_usingSkillCamera = false;
			_attackFinished = false;
			PlayGearItemSfxAndVfx( skillUnique, target );
			StartCoroutine( WaitOneFrameAndFinishAttack() );
			return;
		}

		// if the clip isn't loadable -> the clip has no custom animation
		if ( characterAnimation == null || characterAnimation.name.Contains( "default" ) )
		{
			_performingSkill = false;
			_usingSkillCamera = false;
			PlayAttackAnimation();
			return;
		}

		if(target != null)
		{
			// A skill aimed at the caster itself has no separate target.
			if(target != this)
			{
				_skillTarget = target;
				target._isSkillTarget = true;
			}
			else
			{
				target._isSkillTarget = false;
				_skillTarget = null;
			}
		}

		// The caster's pose is restored in SkillCleanup.
		_originalPosition = gameObject.transform.position;
		_originalRotation = gameObject.transform.rotation;

		// Synced skills copy the caster's reaction clip into the target's override controller
		// under the same key, save the target's pose and pelvis position, move the caster onto the
		// target and turn the target to the caster's facing. The target needs a Bone01 Pelvis bone
		// for retargeting.
		if(_activeSkillBehavior == SkillBehavior.SyncedAnim && _skillTarget != null)
		{
			AnimatorOverrideController	targetClipOverrides = _skillTarget._animator.runtimeAnimatorController as AnimatorOverrideController;
			_oldTargetClip = targetClipOverrides[ _targetAnimState ];
			AnimationClip targetClip = clipOverrides[ _targetAnimState ];
			targetClipOverrides[ _targetAnimState ] = targetClip;
			_needsPositionRestoreAfterSkill = true;
			_originalTargetRotation = _skillTarget.gameObject.transform.eulerAngles;
			_originalTargetPosition = _skillTarget.gameObject.transform.position;
			_originalTargetRootPosition = FindChildTransform( _skillTarget.gameObject.transform, "Bone01 Pelvis" ).position;
			gameObject.transform.position = _skillTarget.gameObject.transform.position;
			_skillTarget.gameObject.transform.rotation = gameObject.transform.rotation;
			_skillTarget.PrepForRetargeting( this );
		}
		else
		{
			_needsPositionRestoreAfterSkill = false;
		}

		_skillTimer = 2;

		if( _usingSkillCamera )
		{
			AnimatorOverrideController camClipOverrides = _camAnimator.runtimeAnimatorController as AnimatorOverrideController;
			AnimationClip camClip = camClipOverrides[ cameraAnimationName ];
			// Without a custom camera clip the camera stays normal; otherwise the main camera pose
			// is saved for EndCameraAnim.
			if(camClip == null || camClip.name.Contains("default"))
			{
				_usingSkillCamera = false;
			}
			else
			{
				_oldCameraPosition = Camera.main.transform.position;
				_oldCameraRotation = Camera.main.transform.eulerAngles;
			}
		}
	}

	/// <summary>
	/// Runs the finish after the frame's rendering; for Gear skills it also releases the battle's
	/// busy flag and reselects the acting character.
	/// </summary>
	IEnumerator WaitOneFrameAndFinishAttack()
	{
		yield return new WaitForEndOfFrame();
		FinishAttack();
		if ( _battleChar != null )
		{
			_battleChar.SetSkillReady( false );
			if ( _skillType == SkillType.Gear )
			{
				Battle.BATTLE.Busy = false;
				Battle.BATTLE.ClearSelectCharList();
				Battle.BATTLE.SelectCharacter( _battleChar.GetBUID() );
			}
		}
	}

	private void PrepForRetargeting( CharacterAnimator source )
	{
		// Example: caster humanScale 1.2, target 1.0 gives 1.2 × 1.03 = 1.236; LateUpdate scales
		// the pelvis movement by this ratio.
		_targetScaleRatio = ( source._animator.humanScale / this._animator.humanScale ) * 1.03f;
		_targetRootBone = FindChildTransform( gameObject.transform, "Bone01 Pelvis" );
		_targetRootPos = _skillStartPos = _targetRootBone.position;
	}

	public bool UsingSkillCamera()
	{
		return _usingSkillCamera;
	}

	/// <summary>
	/// Marks the skill for cleanup on the next Update. Except after executions, the target's pelvis
	/// snaps back to its start, and clearing _targetRootBone stops the target's LateUpdate
	/// correction.
	/// </summary>
	public void FinishSkill()
	{
		if ( _performingSkill )
		{
			_waitForSkillEnd = true;
			if ( _skillTarget != null && _skillTarget._targetRootBone != null )
			{
				if ( _skillType != SkillType.Execution )
				{
					_skillTarget._targetRootBone.position = _skillTarget._skillStartPos;
				}
				_skillTarget._targetRootBone = null;
			}
		}
	}

	/// <summary>
	/// Resets every trigger in the map, so a trigger set earlier cannot fire after a different
	/// animation is requested.
	/// </summary>
	private void ResetTriggers()
	{
		_currentAnim = AnimationTrigger.None;
		foreach ( var t in _animationTriggers )
		{
			_animator.ResetTrigger( t.Value );
		}
	}

	/// <summary>
	/// Runs each frame: death freeze, timers, death finish, queue, skill phases, then camera shake
	/// and layer blending.
	/// </summary>
	private void Update()
	{
		if ( Battle.BATTLE == null )
		{
			return;
		}

		// Keeps forcing the last frame of the death state so nothing else plays over it; after
		// _deathDisableDelay frames the Animator speed is set to 0.
		if ( _needsDeathDisable )
		{
			if ( _deathDisableDelay > 0 )
			{
				_deathDisableDelay--;
			}
			else
			{
				_animator.speed = 0.0f;
			}
			_animator.Play( _deathAnimName, 0, 1.0f );
		}

		if ( _dead )
		{
			_animator.SetBool( _deadParam, true );
		}

		// _animStartTime of 0 means no timer runs; the end time is start plus clip length over the
		// current speed.
		if ( _animStartTime > 0.0f && ( _animStartTime + ( _currentSkillTime / AnimationSpeed ) ) < Time.time )
		{
			// The timer belongs to an attack or skill when one runs, otherwise to a death.
			if ( _performingSkill || !_attackFinished )
			{
				OnAttackAnimFinished();
			}
			else if ( _dead )
			{
				_deathTimeFinished = true;
			}
			_animStartTime = 0.0f;
		}

		if ( _deathTimeFinished )
		{
			// Waits until layer 0's current state has played through once.
			if ( _animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f )
			{
				_deathAnimFinished = true;
			}
		}

		// Runs once: _needsDeathDisable blocks re-entry and starts the freeze handled above.
		if ( !_needsDeathDisable && _deathTimeFinished && _deathAnimFinished )
		{
			OnDeathAnimFinished();
			_deathTimeFinished = false;
			_deathAnimFinished = false;
			_needsDeathDisable = true;
			_animator.speed = 0;
		}

		ProcessQueuedAnimations();

		// Skill phases: count down then SkillInit, then SkillUpdate each frame, then SkillCleanup
		// once FinishSkill asks for it.
		if ( _performingSkill )
		{
			if ( _skillTimer > 0 )
			{
				_skillTimer--;

				if ( _skillTimer == 0 )
				{
					SkillInit();
				}
			}
			else if ( _waitForSkillEnd )
			{
				SkillCleanup();
			}
			else
			{
				SkillUpdate();
			}
		}
		CameraShakeUpdate();
		BlendPoses();
	}

	/// <summary>
	/// Runs after animation, so the target's pelvis is at its animated position. The correction is
	/// pelvis movement times (ratio − 1) with y dropped: moving 1 m in x at ratio 1.236 gives 0.236
	/// m.
	/// </summary>
	private void LateUpdate()
	{
		if(_targetRootBone != null)
		{
			_targetRootPos = _targetRootBone.position;
			// need to correct for relative differences in character scale
			_retargetingCorrection = _targetRootBone.position - _skillStartPos;
			_retargetingCorrection = _retargetingCorrection * _targetScaleRatio - _retargetingCorrection;
			_retargetingCorrection.y = 0;
		}
	}

	/// <summary>
	/// The index only advances when nothing is removed, so removing an entry does not skip the next
	/// one.
	/// </summary>
	private void ProcessQueuedAnimations()
	{
		if ( _queuedAnimations.Count > 0 )
		{
			for ( int i = 0; i < _queuedAnimations.Count; )
			{
				QueuedAnimation queued = _queuedAnimations[ i ];
				queued.currentFrame++;
				if ( queued.currentFrame > queued.framesToDelay )
				{
					PlayAnimation( queued.anim );
					_queuedAnimations.RemoveAt( i );
				}
				else
				{
					i++;
				}
			}
		}
	}

	/// <summary>
	/// Plays the skill state by name rather than by trigger and starts the skill timer; for synced
	/// skills the target plays its reaction state in the same frame, and an execution marks the
	/// target dead.
	/// </summary>
	private void SkillInit()
	{
		ResetTriggers();

		// None gives plain AnimationSpeed and clears _running.
		ApplyAnimationSpeed( AnimationTrigger.None );
		_animator.Play( _skillAnimation );
		_animStartTime = Time.time;

		//need to reset the current animation for these to work correctly, otherwise they are ignored
		_currentAnim = AnimationTrigger.None;

		if ( _skillTarget != null )
		{
			if ( _usingSkillCamera )
			{
				// With the skill camera on, the target's props are hidden until EndCameraAnim
				// shows them again.
				_skillTarget.HideProps();
			}
			if ( _activeSkillBehavior == SkillBehavior.SyncedAnim )
			{
				_skillTarget.ResetTriggers();
				_skillTarget.ApplyAnimationSpeed( AnimationTrigger.None );
				_skillTarget._animator.Play( _skillTargetAnimation );
			}
			if ( _skillType == SkillType.Execution )
			{
				_skillTarget._dead = true;
			}
		}
		if ( _camAnimator != null && _usingSkillCamera )
		{
			_camAnimator.Play( _skillCameraAnimName );
		}
		if ( _mirrorSkill && _usingSkillCamera )
		{
			// A mirrored camera skill moves each weapon to the other hand; EndCameraAnim swaps
			// them back.
			SwapHands( true );
		}
	}

	/// <summary>
	/// Per frame: a mirrored camera skill keeps the parent's yaw at 180; a synced skill places the
	/// caster at the target minus the retargeting correction, doubled except for executions, and
	/// turns the target to face the same way.
	/// </summary>
	private void SkillUpdate()
	{
		if ( _usingSkillCamera && _mirrorSkill )
		{
			Vector3 euler = gameObject.transform.parent.eulerAngles;
			gameObject.transform.parent.eulerAngles = new Vector3( euler.x, 180.0f, euler.z );
		}
		if ( _needsPositionRestoreAfterSkill && _skillTarget != null )
		{
			Vector3 adjustment = _skillType == SkillType.Execution ? _skillTarget._retargetingCorrection : _skillTarget._retargetingCorrection * 2.0f;
			gameObject.transform.position = _skillTarget.transform.position - adjustment;
			_skillTarget.gameObject.transform.rotation = gameObject.transform.rotation;
		}
		SkillCameraUpdate();
	}
	/// <summary>
	/// Uses the frame's delta time, so the weight change depends on time rather than frame count.
	/// </summary>
	private void BlendPoses()
	{
		if ( _staticLayerTransitionTimer > 0.0f )
		{
			float deltaTime = Time.deltaTime;
			_staticLayerTransitionTimer -= deltaTime;
			_currentStaticLayerWeight += _staticLayerDelta * deltaTime;
			_animator.SetLayerWeight( _staticLayerId, _currentStaticLayerWeight );
		}
	}

	/// <summary>
	/// Ends a skill: restores the camera, the caster's and target's poses and clips, clears skill
	/// flags, informs the battle character, returns the caster to Idle and replays the target's
	/// pending death or Idle.
	/// </summary>
	private void SkillCleanup()
	{
		if ( _skillType == SkillType.Execution )
		{
			PlayAnimation( AnimationTrigger.Idle, 1 );
		}

		// Puts back the target's own reaction clip swapped out in StartSkill; after an execution
		// the target keeps the caster's clip.
		if( _skillTarget != null && _oldTargetClip != null && _skillType != SkillType.Execution)
		{
			AnimatorOverrideController targetClipOverrides = _skillTarget._animator.runtimeAnimatorController as AnimatorOverrideController;
			targetClipOverrides[ _targetAnimState ] = _oldTargetClip;
		}

		EndCameraAnim();
		gameObject.transform.position = _originalPosition;
		gameObject.transform.rotation = _originalRotation;
		// Non-execution targets get their rotation back; executed targets keep their current
		// rotation, and their pelvis returns to its saved x and z at the current height.
		if ( _needsPositionRestoreAfterSkill )
		{
			if ( _skillType != SkillType.Execution )
			{
				_skillTarget.gameObject.transform.eulerAngles = _originalTargetRotation;
			}
			else
			{
				Transform bone = FindChildTransform( _skillTarget.gameObject.transform, "Bone01 Pelvis" );
				bone.position = new Vector3( _originalTargetRootPosition.x, bone.position.y, _originalTargetRootPosition.z );
			}
			_skillTarget.gameObject.transform.position = _originalTargetPosition;
		}
		// Skill flags are cleared before the Idle request on 972, since PlayAnimation drops
		// requests while _performingSkill is true.
		_needsPositionRestoreAfterSkill = false;
		_waitForSkillEnd = false;
		_performingSkill = false;
		_mirrorSkill = false;
		ClearEventEffects();
		if ( _battleChar != null)
		{
			_battleChar.EndSkill();
		}
		PlayAnimation( AnimationTrigger.Idle );
		// The target's _isSkillTarget is cleared first so its delayed Die or Idle is accepted; an
		// executed target's Animator is turned off to hold its pose, unless AbortSkill already set
		// the death lock.
		if ( _skillTarget != null )
		{
			_skillTarget._isSkillTarget = false;
			if ( _skillType != SkillType.Execution )
			{
				if ( _skillTarget._needsToDie )
				{
					_skillTarget._needsToDie = false;
					_skillTarget.PlayAnimation( AnimationTrigger.Die, 1 );
				}
				else
				{
					_skillTarget.PlayAnimation( AnimationTrigger.Idle, 1 );
				}
			}
			else
			{
				if ( !_skillTarget._needsDeathDisable )
					_skillTarget._animator.enabled = false;
			}
		}
		// clear target
		_skillTarget = null;
		_oldTargetClip = null;
	}

	/// <summary>
	/// Adds 180 degrees on the chosen axes and optionally negates y scale; each swap applies this
	/// once, so swapping back gives 360 degrees and the original sign.
	/// </summary>
	private void RotateProp( Transform prop )
	{
		Vector3 rotation = prop.localEulerAngles;
		switch ( WeaponMirrorAxis )
		{
			case WeaponAxis.X:
				rotation.x += 180;
				break;
			case WeaponAxis.Y:
				rotation.y += 180;
				break;
			case WeaponAxis.Z:
				rotation.z += 180;
				break;
			case WeaponAxis.XY:
				rotation.x += 180;
				rotation.y += 180;
				break;
			case WeaponAxis.XZ:
				rotation.x += 180;
				rotation.z += 180;
				break;
			case WeaponAxis.YZ:
				rotation.y += 180;
				rotation.z += 180;
				break;
			case WeaponAxis.XYZ:
				rotation.x += 180;
				rotation.y += 180;
				rotation.z += 180;
				break;
		}
		prop.localEulerAngles = rotation;
		if ( InvertWeaponWhenMirrored )
		{
			rotation = prop.localScale;
			rotation.y *= -1;
			prop.localScale = rotation;
		}
	}

	private void SwapHands( bool mirrorProps )
	{
		// Needs all four bones; otherwise nothing moves.
		if ( _prop1Transform == null || _prop2Transform == null || _hand1Transform == null || _hand2Transform == null )
		{
			return;
		}
		// get lists of props to move to other hand
		List<Transform> props1 = new List<Transform>();
		// Children are collected first and reparented afterwards, since reparenting while
		// iterating a Transform changes its child list. Prop bones under the hands stay put.
		List<Transform> props2 = new List<Transform>();
		List<Transform> hand1 = new List<Transform>();
		List<Transform> hand2 = new List<Transform>();
		foreach ( Transform prop1 in _prop1Transform )
		{
			props1.Add( prop1 );
		}
		foreach ( Transform prop2 in _prop2Transform )
		{
			props2.Add( prop2 );
		}
		foreach ( Transform hand1Prop in _hand1Transform )
		{
			if ( hand1Prop != _prop1Transform && hand1Prop != _prop2Transform )
			{
				hand1.Add( hand1Prop );
			}
		}
		foreach ( Transform hand2Prop in _hand2Transform )
		{
			if ( hand2Prop != _prop1Transform && hand2Prop != _prop2Transform )
			{
				hand2.Add( hand2Prop );
			}
		}

		foreach ( Transform t in props1 )
		{
			// worldPositionStays false keeps each prop's local offset, so it sits on the other
			// bone as it sat on the first.
			t.SetParent( _prop2Transform, false );
			RotateProp( t );
		}
		foreach ( Transform t in props2 )
		{
			t.SetParent( _prop1Transform, false );
			RotateProp( t );
		}
		foreach ( Transform t in hand1 )
		{
			t.SetParent( _hand2Transform, false );
			RotateProp( t );
		}
		foreach ( Transform t in hand2 )
		{
			t.SetParent( _hand1Transform, false );
			RotateProp( t );
		}
	}

	/// <summary>
	/// Called when the attack or skill clip time runs out: it finishes at once unless projectiles
	/// are still flying, and always returns to Idle.
	/// </summary>
	private void OnAttackAnimFinished()
	{
		if ( _activeProjectiles.Count > 0 )
		{
			_waitingForProjectiles = true;
		}
		else
		{
			_additionalSkillTargets = null;
			FinishAttack();
		}
		PlayIdle();
	}

	/// <summary>
	/// Returns early when no attack or skill is in progress. Skills only request cleanup through
	/// FinishSkill; plain attacks end the battle character's skill and clear event effects. Then
	/// the action is reported complete and leftover damage applied.
	/// </summary>
	private void FinishAttack()
	{
		if ( _attackFinished && !_performingSkill )
		{
			return;
		}

		if ( _performingSkill )
		{
			FinishSkill();
		}
		else
		{
			if ( _battleChar != null )
			{
				_battleChar.EndSkill();
			}
			ClearEventEffects();
		}
		if ( _battleChar != null )
		{
			_battleChar.ActionComplete();
			_battleChar.ApplyRemainingDamage();
		}
		_attackFinished = true;
	}

	private void OnDeathAnimFinished()
	{
		if ( Hidden )
		{
			Battle.BATTLE.FrameAfterSkill();
		}
		else
		{
			Battle.BATTLE.BattleCamera.FrameBattleWave();
		}
		_dead = true;
	}

	/// <summary>
	/// Called by the clip's AnimationEvents, which RefreshEvents points at OnEvent with the event
	/// object as parameter; missing data rebuilds the events and skips this one.
	/// </summary>
	private void OnEvent( CharacterAnimatorEvent eventData )
	{
		if ( eventData == null ) 
		{
			Debug.LogError("Bad event data, regenerating events");
			RefreshEvents(); 
			return; 
		}

		// Needs a projectile type, a target and an effect name other than None. It starts at the
		// named source bone or this object and flies to the target's named bone, else to the
		// target's pelvis during retargeting or its root.
		if ( eventData.triggerProjectileType != VfxProjectile.Type.None && 
			 _skillTarget != null && (eventData.triggerProjectileFx.Length > 0 && eventData.triggerProjectileFx != "None"))
		{
			// handle projectiles first
			Transform sourceObj = FindChildTransform(gameObject.transform, eventData.triggerProjectileSource);
			Transform targetObj = FindChildTransform(_skillTarget.gameObject.transform, eventData.triggerProjectileTarget);
			GameObject rootObj = sourceObj != null ? sourceObj.gameObject : gameObject;
			Transform target = targetObj != null ? targetObj : _skillTarget.GetDefaultTarget(); 

			Vector3 startPos = rootObj.transform.position; 
			VfxProjectile projectile = null;

			Transform prop = FindChildTransform(gameObject.transform, eventData.triggerProjectileFx);
			float projSpeed = eventData.triggerProjectileSpeed;
			// A child of this character named like the effect flies itself as the projectile;
			// otherwise the effect is spawned on a new projectile object and its id stored on it.
			if( prop != null)
			{
				projectile = VfxProjectile.FirePropProjectile( eventData.triggerProjectileType, eventData.triggerProjectileRotation, 
															   prop.gameObject, target, projSpeed, eventData.triggerProjectileRotationRate );
				projectile.Animator = this;
				projectile.EventInfo = eventData;
			}
			else
			{
				projectile = VfxProjectile.FireProjectile( eventData.triggerProjectileType, eventData.triggerProjectileRotation, 
													   ref startPos, target, projSpeed, eventData.triggerProjectileRotationRate );
				projectile.Animator = this;
				projectile.EventInfo = eventData;
				uint effectId = PlayVfx( EventFxType.Trigger, eventData.triggerProjectileFx, eventData.name, projectile.gameObject, projectile.gameObject,
											true, false, false, false );
				projectile.SetFxId( effectId );
			}
			_activeProjectiles.Add( projectile );
		}

		// Stops earlier effects by their event tag.
		if(eventData.disableTriggerFx != null && eventData.disableTriggerFx.Length > 0)
		{
			StopVfx( EventFxType.Trigger, eventData.disableTriggerFx, false );
		}
		if(eventData.disableTargetFx != null && eventData.disableTargetFx.Length > 0)
		{
			StopVfx( EventFxType.Target, eventData.disableTargetFx, false );
		}
		// Trigger effects need either a map target or a parent bone; with neither, or when the
		// named object is not found, nothing spawns.
		if ( eventData.triggerFx != null && eventData.triggerFx.Length > 0 && eventData.triggerFx != "None" )
		{
			GameObject attachObj = gameObject;
			if ( eventData.triggerMapTarget != VfxMapTarget.None )
			{
				GameObject mapObj = GetMapTarget( eventData.triggerMapTarget );
				if ( mapObj != null )
				{
					PlayVfx( EventFxType.Trigger, eventData.triggerFx, eventData.name, mapObj, mapObj,
						     eventData.coupledTriggerFx, eventData.groundTriggerFx, eventData.positionalTriggerFx, false );
				}
			}
			else if ( eventData.triggerParent.Length > 0 )
			{
				// don't handle when no parent specified
				Transform parent = FindChildTransform( transform, eventData.triggerParent );
				if ( parent != null )
				{
					attachObj = parent.gameObject;
					PlayVfx( EventFxType.Trigger, eventData.triggerFx, eventData.name, gameObject, attachObj, 
						     eventData.coupledTriggerFx, eventData.groundTriggerFx, eventData.positionalTriggerFx, false );
				}
			}
		}

		// Only the caster's own events show or hide objects, so reaction clips on a skill target
		// do not toggle its parts.
		if ( !_isSkillTarget )
		{
			if ( eventData.objectsToHide != null && eventData.objectsToHide.Count > 0 )
			{
				foreach ( string name in eventData.objectsToHide )
				{
					Transform obj = CharacterAnimator.FindChildTransform( gameObject.transform, name );
					if ( obj != null )
					{
						obj.gameObject.SetActive( false );
					}
				}
			}
			if ( eventData.objectsToShow != null && eventData.objectsToShow.Count > 0 )
			{
				foreach ( string name in eventData.objectsToShow )
				{
					Transform obj = CharacterAnimator.FindChildTransform( gameObject.transform, name );
					if ( obj != null )
					{
						obj.gameObject.SetActive( true );
					}
				}
			}
		}

		// Target effects go to a map object, or to the target, plus each extra target when no
		// skill camera is used; the main target is played once even if it is in the extra list.
		if ( _skillTarget != null )
		{
			if ( eventData.targetMapTarget != VfxMapTarget.None )
			{
				PlayMapVfx( eventData );
			}
			else if ( eventData.targetFx != null && eventData.targetFx.Length > 0 && eventData.targetFx != "None" )
			{
				bool played = false;
				if ( !_usingSkillCamera && _additionalSkillTargets != null && _additionalSkillTargets.Count > 0 )
				{
					foreach ( NkBattleChar target in _additionalSkillTargets )
					{
						if ( target != null && target.Get3DChar() != null )
						{
							CharacterAnimator charAni = target.Get3DChar().GetCharAnimator();
							if ( charAni != null )
							{
								if ( charAni == _skillTarget )
								{
									played = true;
								}
								PlayTargetVfx( eventData, charAni );
							}
						}
					}
				}
				if ( !played )
				{
					PlayTargetVfx( eventData, _skillTarget );
				}
			}
			// Runs for every event with a target, applying damage and hit reactions as the event
			// asks.
			HandleHitAnim( eventData.targetHitAnimation, eventData.applyDamage );
		}

		// possible inline sound
		AudioItemTags.AudioItemTagLookupOptional soundLookup = eventData.soundLookup;
        // Optional sound set on the event; disabled lookups play nothing.
        if (soundLookup.enabled)
		{
			NrSound.ImmedatePlay( soundLookup.GetItemTag() );
		}

		// Footsteps need the battle's map audio and are limited across all characters; the count
		// rises before the sound starts and falls in OnFootstepSoundFinished.
		if ( eventData.playFootStepSound && CanPlayFootstep() )
		{
			Battle battle = Battle.BATTLE;
			BattleMapAudio audio = null;
			if ( battle != null && null != battle.MapAudio )
			{
				audio = battle.MapAudio;
			}
			if ( null != audio )
			{
				++s_footstepCount;
				NrSound.ImmedatePlay(audio.GetFootstepSoundTag, OnFootstepSoundCreated);
			}
		}
	}

	/// <summary>
	/// Events without a clip are ignored. During GenerateEvents init is true, so the source data
	/// already in Events is not added a second time.
	/// </summary>
	public void AddEvent( CharacterAnimatorEvent eventData, bool init = false)
	{
		if(eventData.clip == null)
		{
			return;
		}

		if ( !init )
		{
			Events.Add( eventData.sourceData );
		}
		List<CharacterAnimatorEvent> list;
		if(!_clipEvents.TryGetValue(eventData.clip, out list))
		{
			list = new List<CharacterAnimatorEvent>();
			_clipEvents.Add( eventData.clip, list );
		}
		list.Add( eventData );
	}

	/// <summary>
	/// An emptied clip list is dropped so RefreshEvents skips that clip.
	/// </summary>
	public void RemoveEvent( CharacterAnimatorEvent eventData )
	{
		Events.Remove( eventData.sourceData );
		List<CharacterAnimatorEvent> list;
		if ( _clipEvents.TryGetValue( eventData.clip, out list ) )
		{
			list.Remove( eventData );
			if ( list.Count == 0 )
			{
				_clipEvents.Remove( eventData.clip );
			}
		}
	}

	/// <summary>
	/// With applyDamage the main target's hit override holds only for the ApplyNextDamage call. Hit
	/// animations then play on each extra target; the main target is skipped in the loop when
	/// damage was applied, and the final check plays it there once if the loop did not.
	/// </summary>
	private void HandleHitAnim( AnimationTrigger targetHitAnimation , bool applyDamage)
	{
		bool didMainTarget = false;
		if ( applyDamage )
		{
			_skillTarget._nextHitAnimation = targetHitAnimation;
			Battle.BATTLE.ApplyNextDamage( _battleChar );
			_skillTarget._nextHitAnimation = AnimationTrigger.None;
		}

		if ( targetHitAnimation != AnimationTrigger.None )
		{
			if ( _additionalSkillTargets != null && _additionalSkillTargets.Count > 0 )
			{
				foreach ( NkBattleChar battleChar in _additionalSkillTargets )
				{
					if ( battleChar != null )
					{
						CharacterAnimator anim = battleChar.Get3DChar().GetCharAnimator();
						if ( anim != null )
						{
							if ( anim == _skillTarget && applyDamage ) { continue; }
							if ( anim == _skillTarget )
							{
								if ( !didMainTarget )
								{
									didMainTarget = true;
									anim.PlayAnimation( targetHitAnimation );
								}
							}
							else
							{
								anim.PlayAnimation( targetHitAnimation );
							}
						}
					}
				}
			}
			if ( !didMainTarget )
			{
				_skillTarget.PlayAnimation( targetHitAnimation );
			}
		}
	}

	/// <summary>
	/// Rebuilds each clip's AnimationEvent array from _clipEvents after dropping non-Normal events,
	/// assigns it to the override clips with the same name and to the clip itself, and requests the
	/// events' effect bundles.
	/// </summary>
	public void RefreshEvents()
	{
		if ( _clipEvents.Count > 0 )
		{
			PurgeOldEvents();
			AnimatorOverrideController clipOverrides = _animator.runtimeAnimatorController as AnimatorOverrideController;
			foreach ( KeyValuePair<AnimationClip, List<CharacterAnimatorEvent>> entry in _clipEvents )
			{
				AnimationClip clip = entry.Key;
				List<CharacterAnimatorEvent> eventList = entry.Value;

				if ( eventList.Count > 0 )
				{
					AnimationEvent[] events = new AnimationEvent[ eventList.Count ];
					for ( int i = 0; i < eventList.Count; i++ )
					{
						AnimationEvent animEvent = new AnimationEvent();
						CharacterAnimatorEvent data = eventList[ i ];
						if (data.eventType == AnimEventType.Normal)
						{
							animEvent.functionName = "OnEvent";
						}
						else
						{
							Debug.LogError( string.Format("Event type {0} is not handled", data.eventType.ToString()));
							continue;
						}
						animEvent.time = data.time;
						animEvent.objectReferenceParameter = data;
						events[ i ] = animEvent;
						PreloadFx( data.targetFx );
						PreloadFx( data.triggerFx );
					}

					foreach ( AnimationClip overrideClip in clipOverrides.animationClips)
					{
						if(overrideClip.name == clip.name)
						{
							overrideClip.events = events;
						}
					}

					clip.events = events;
				}
			}
		}
	}

	/// <summary>
	/// Runs once in Start when the controller exists; RefreshEvents attaches the built events to
	/// the clips.
	/// </summary>
	private void GenerateEvents()
	{
		if ( Events.Count > 0 )
		{
			foreach ( EventData data in Events )
			{
				CharacterAnimatorEvent eventCreated = CharacterAnimatorEvent.Create( data );
				eventCreated.InitClips( this );
				AddEvent( eventCreated, true );
			}
			RefreshEvents();
		}
	}

	/// <summary>
	/// Effect bundles are named by the lowercased effect name plus _mobile; None requests nothing.
	/// </summary>
	private void PreloadFx( string fxName )
	{
		if ( fxName != "None" )
		{
			string bundleName = fxName.ToLower() + "_mobile";
			NrTSingleton<NkEffectManager>.Instance.RequestEffectBundle( bundleName, true );
		}
	}
	#endregion
	#region Event Handling
	/// <summary>
	/// Returns the live list, or null when the clip has no events.
	/// </summary>
	public List<CharacterAnimatorEvent> GetEventsForClip(AnimationClip clip)
	{
		List<CharacterAnimatorEvent> result;
		if(_clipEvents.TryGetValue(clip, out result))
		{
			return result;
		}
		return null;
	}
	#endregion

	#region Shared Events
	/// <summary>
	/// Creates the effect on attachObject at the battle's game speed, optionally follows only
	/// rootObject's position, stores the id under the event tag, and files the tag for
	/// ClearEventEffects: grounded effects are stopped later, others only forgotten.
	/// </summary>
	private uint PlayVfx( EventFxType type, string vfxName, string eventTag, GameObject rootObject,
						  GameObject attachObject, bool coupled, bool grounded, bool positional, bool persistent)
	{
		uint effectWrapperId = 0;
		
		{
			string bundleName = vfxName.ToLower() + "_mobile";
			effectWrapperId = NrTSingleton<NkEffectManager>.Instance.AddEffect( bundleName, attachObject, coupled, grounded );
			NrTSingleton<NkEffectManager>.Instance.SetEffectPlaybackSpeed( effectWrapperId, Battle.BATTLE.GameSpeed );
		}

		Dictionary<string, uint> dict = type == EventFxType.Trigger ? _activeTriggerFx : _activeTargetFx;
		if(positional)
		{
			NrTSingleton<NkEffectManager>.Instance.MakeEffectPositionalOnly( effectWrapperId, rootObject );
		}
		if(dict.ContainsKey(eventTag))
		{
			dict[ eventTag ] = effectWrapperId;
		}
		else
		{
			dict.Add( eventTag, effectWrapperId );
		}
		if(grounded)
		{
			_eventFxToStop.Add( eventTag );
		}
		else
		{
			_eventFxToClear.Add( eventTag );
		}
		return effectWrapperId;
	}

	/// <summary>
	/// Removes the tag before deleting, so a second stop on the same tag does nothing.
	/// </summary>
	private void StopVfx( EventFxType type, string eventTag, bool forceStop)
	{
		Dictionary<string, uint> dict = type == EventFxType.Trigger ? _activeTriggerFx : _activeTargetFx;
		uint vfxId;
		if(dict.TryGetValue(eventTag, out vfxId))
		{
			dict.Remove( eventTag );
			NrTSingleton<NkEffectManager>.Instance.DeleteEffect( vfxId, forceStop );
		}
	}

	private void PlayMapVfx( CharacterAnimatorEvent eventData )
	{
		if(eventData.targetMapTarget != VfxMapTarget.None)
		{
			GameObject target = GetMapTarget( eventData.targetMapTarget );
			if (target != null)
			{
				PlayVfx( EventFxType.Target, eventData.targetFx, eventData.name, target, target, eventData.coupledTargetFx, 
					     eventData.groundTargetFx, eventData.positionalTargetFx, eventData.persistentTargetFx );
			}
		}
	}

	/// <summary>
	/// Matches the node name against enum names exactly; no match gives None.
	/// </summary>
	private VfxMapTarget GetVfxMapTargetFromNodeName(string nodeName)
	{
		foreach ( VfxMapTarget type in (VfxMapTarget[])Enum.GetValues( typeof( VfxMapTarget ) ) )
		{
			string target = type.ToString();

			if ( target == nodeName )
			{
				return type;
			}
		}

		return VfxMapTarget.None;
	}

	/// <summary>
	/// Attaches to the named bone on the target when found, else to the target. Persistent effects
	/// are recorded on the target, so they last until that character is destroyed.
	/// </summary>
	private void PlayTargetVfx(CharacterAnimatorEvent eventData, CharacterAnimator target)
	{
		GameObject attachTarget = target.gameObject;
		if ( eventData.targetParent.Length > 0 )
		{
			// don't handle when no parent specified
			Transform parent = FindChildTransform( target.transform, eventData.targetParent );
			if ( parent != null )
			{
				attachTarget = parent.gameObject;
			}
		}

		uint effectId = PlayVfx( EventFxType.Target, eventData.targetFx, eventData.name, target.gameObject,attachTarget,
								 eventData.coupledTargetFx, eventData.groundTargetFx, eventData.positionalTargetFx, eventData.persistentTargetFx );
		if ( eventData.persistentTargetFx )
		{
			NrTSingleton<NkEffectManager>.Instance.MakeEffectPersistent( effectId );
			target._persistentFx.Add( effectId );
		}
	}

	/// <summary>
	/// Deletes by id without touching the tag dictionaries.
	/// </summary>
	public void StopVfx(uint vfxId)
	{
		NrTSingleton<NkEffectManager>.Instance.DeleteEffect( vfxId );
	}

	/// <summary>
	/// Adds the main target to the extra targets, then for each stat of the ability plays its
	/// sound, its map effect, and its target and impact effects on every target; target and impact
	/// effects need a bone name.
	/// </summary>
	private void PlayGearItemSfxAndVfx( int skillUnique, CharacterAnimator target )
	{
		if ( _additionalSkillTargets == null )
		{
			_additionalSkillTargets = new List<NkBattleChar>();
			_additionalSkillTargets.Add( target._battleChar );
		}
		else if ( !_additionalSkillTargets.Contains( target._battleChar ) )
		{
			_additionalSkillTargets.Add( target._battleChar );
		}

		ABILITY_INFO info = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo( skillUnique );
		for ( int i = 0; i < info.m_vStats.Count; ++i )
		{
			ABILITY_STAT stat = info.m_vStats[ i ];
			string sfxName = stat.GetSFXName();
			if ( sfxName != string.Empty )
			{
				NrSound.ImmedatePlay( "BATTLE", sfxName );
			}
			string mapVfxName = stat.GetMapVFXName();
			string mapVfxNodeName = stat.GetMapVFXNode();
			if ( mapVfxName != string.Empty && mapVfxNodeName != string.Empty )
			{
				PlayGearItemMapVfx( mapVfxName, mapVfxNodeName );
			}
			string targetVfxName = stat.GetTargetVFXName();
			string impactVfxName = stat.GetImpactVFXName();
			string vfxBoneName = stat.GetTargetVFXBone();
			if ( vfxBoneName != string.Empty )
			{
				foreach ( NkBattleChar battleChar in _additionalSkillTargets )
				{
					// do target vfx first
					if ( targetVfxName != string.Empty )
					{
						PlayGearItemTargetVfx( targetVfxName, vfxBoneName, battleChar.Get3DChar().GetCharAnimator() );
					}
					if ( impactVfxName != string.Empty )
					{
						PlayGearItemImpactVfx( impactVfxName, vfxBoneName, battleChar.Get3DChar().GetCharAnimator() );
					}
				}
			}
		}
	}

	/// <summary>
	/// The node name must match a VfxMapTarget name, which GetMapTarget may switch to the other
	/// side.
	/// </summary>
	private void PlayGearItemMapVfx( string vfxName, string vfxNodeName )
	{
		VfxMapTarget target = GetVfxMapTargetFromNodeName( vfxNodeName );
		if ( target != VfxMapTarget.None )
		{
			GameObject mapTarget = GetMapTarget( target );
			if ( mapTarget != null )
			{
				PlayVfx( EventFxType.Target, vfxName, "Gear Item Map VFX", mapTarget, mapTarget, false, false, false, false );
			}
		}
	}

	private void PlayGearItemTargetVfx( string vfxName, string vfxBoneName, CharacterAnimator target )
	{
		GameObject attachTarget = target.gameObject;
		if ( vfxBoneName.Length > 0 )
		{
			Transform parent = FindChildTransform( target.transform, vfxBoneName );
			if ( parent != null )
			{
				attachTarget = parent.gameObject;
			}
		}
		uint effectId = PlayVfx( EventFxType.Target, vfxName, "Gear Item Target VFX", target.gameObject, attachTarget, false, false, false, false );
	}

	/// <summary>
	/// Unlike PlayVfx, the bundle name is not lowercased, looping is forced off and the id is kept
	/// in no dictionary.
	/// </summary>
	private void PlayGearItemImpactVfx(string vfxName, string vfxBoneName, CharacterAnimator target)
	{
		GameObject attachTarget = target.gameObject;
		if ( vfxBoneName.Length > 0 )
		{
			Transform parent = FindChildTransform( target.transform, vfxBoneName );
			if ( parent != null )
			{
				attachTarget = parent.gameObject;
			}
		}
		string bundleName = vfxName + "_mobile";
		uint effectWrapperId = NrTSingleton<NkEffectManager>.Instance.AddEffect( bundleName, attachTarget, (NkEffectManager.CreateCallback)null );
		NrTSingleton<NkEffectManager>.Instance.ForceLooping( effectWrapperId, false );
		NrTSingleton<NkEffectManager>.Instance.SetEffectPlaybackSpeed( effectWrapperId, Battle.BATTLE.GameSpeed );
	}

	/// <summary>
	/// Collects first and removes afterwards, since RemoveEvent changes the lists being enumerated.
	/// </summary>
	public void PurgeOldEvents()
	{
		List<CharacterAnimatorEvent> events = new List<CharacterAnimatorEvent>();
		foreach ( KeyValuePair<AnimationClip, List<CharacterAnimatorEvent>> entry in _clipEvents )
		{
			foreach ( CharacterAnimatorEvent eventData in entry.Value )
			{
				if ( eventData.eventType != AnimEventType.Normal )
				{
					events.Add( eventData );
				}
			}
		}
		foreach ( CharacterAnimatorEvent eventData in events )
		{
			RemoveEvent( eventData );
		}
	}

	/// <summary>
	/// Hides every active child of the prop and hand bones and records each so ShowProps can
	/// re-enable exactly those.
	/// </summary>
	public void HideProps()
	{
		if ( _prop1Transform != null ) foreach ( Transform prop in _prop1Transform )
		{
			if ( prop.gameObject.activeInHierarchy )
			{
				prop.gameObject.SetActive( false );
				_propsToShow.Add( prop.gameObject );
			}
		}
		if ( _prop2Transform != null ) foreach ( Transform prop in _prop2Transform )
		{
			if ( prop.gameObject.activeInHierarchy )
			{
				prop.gameObject.SetActive( false );
				_propsToShow.Add( prop.gameObject );
			}
		}
		if ( _hand1Transform != null ) foreach ( Transform prop in _hand1Transform )
		{
			if ( prop.gameObject.activeInHierarchy )
			{
				prop.gameObject.SetActive( false );
				_propsToShow.Add( prop.gameObject );
			}
		}
		if ( _hand2Transform != null ) foreach ( Transform prop in _hand2Transform )
		{
			if ( prop.gameObject.activeInHierarchy )
			{
				prop.gameObject.SetActive( false );
				_propsToShow.Add( prop.gameObject );
			}
		}
	}

	public void ShowProps()
	{
		foreach ( GameObject obj in _propsToShow )
		{
			obj.SetActive( true );
		}
		_propsToShow.Clear();
	}

	/// <summary>
	/// Ignores projectiles this character did not fire; deletes the flight effect, plays hit
	/// effect, sound and hit reaction, and finishes a deferred attack once the last projectile
	/// lands.
	/// </summary>
	public void OnProjectileImpact( VfxProjectile projectile )
	{
		if ( _activeProjectiles.Contains( projectile ) )
		{
			_activeProjectiles.Remove( projectile );
			StopVfx( (uint)projectile.VfxId );
			if( projectile.EventInfo != null)
			{
				if ( projectile.EventInfo.triggerProjectileHitFx.Length > 0 && projectile.EventInfo.triggerProjectileHitFx != "None" )
				{
					PlayVfx( EventFxType.Target, projectile.EventInfo.triggerProjectileHitFx, "projectile", 
							 projectile.gameObject, projectile.gameObject,false,false,false,false);
				}
				if ( projectile.EventInfo.triggerProjectileHitSound.enabled )
				{
					NrSound.ImmedatePlay( projectile.EventInfo.triggerProjectileHitSound.GetItemTag() );
				}
				HandleHitAnim( projectile.EventInfo.projectileHitAnimation, projectile.EventInfo.applyDamageOnProjectileHit);
			}
			if (_waitingForProjectiles && _activeProjectiles.Count == 0)
			{
				_waitingForProjectiles = false;
				FinishAttack();
			}
		}
	}

	/// <summary>
	/// Tags on the clear list are only forgotten, so those effects keep playing to their own end;
	/// tags on the stop list are force-deleted from both dictionaries.
	/// </summary>
	public void ClearEventEffects()
	{
		// do the fx to clear first
		foreach(string eventTag in _eventFxToClear)
		{
			if ( _activeTriggerFx.ContainsKey( eventTag ) )
			{
				_activeTriggerFx.Remove( eventTag );
			}
			if ( _activeTargetFx.ContainsKey( eventTag ) )
			{
				_activeTargetFx.Remove( eventTag );
			}
		}
		_eventFxToClear.Clear();
		foreach(string eventTag in _eventFxToStop)
		{
			StopVfx( EventFxType.Trigger, eventTag, true);
			StopVfx( EventFxType.Target, eventTag, true);
		}
		_eventFxToStop.Clear();
	}

	/// <summary>
	/// Recursive: past duration plus start delay, the first call stops emission and a later call
	/// reports inactive once no particles remain. Returns true if any system in the tree is active.
	/// With duration 2, delay 0.5 and lifetime 3, emission stops and true is returned.
	/// </summary>
	public static bool UpdateEffectState(GameObject effect, float currentLifetime)
	{
		bool hasActiveChildren = true;
		ParticleSystem system = effect.GetComponent<ParticleSystem>();
		if ( system != null )
		{
			if(system.duration + system.startDelay < currentLifetime)
			{
				if ( system.enableEmission )
				{
					system.enableEmission = false;
				}
				else if ( system.particleCount == 0 )
				{
					hasActiveChildren = false;
				}
			}
		}
		else
		{
			hasActiveChildren = false;
		}

		foreach(Transform childObj in effect.transform)
		{
			if ( UpdateEffectState( childObj.gameObject, currentLifetime ) )
			{
				hasActiveChildren = true;
			}
		}

		return hasActiveChildren;
	}

	/// <summary>
	/// Forced stops destroy the object; otherwise emission stops on the whole tree and live
	/// particles fade.
	/// </summary>
	public static void StopEffect( GameObject effect, bool forceStop )
	{
		if ( forceStop )
		{
			GameObject.Destroy( effect );
		}
		else
		{
			ParticleSystem system = effect.GetComponent<ParticleSystem>();
			if ( system != null )
			{
				system.enableEmission = false;
			}
			foreach ( Transform childObj in effect.transform )
			{
				StopEffect( childObj.gameObject, false );
			}
		}
	}

	/// <summary>
	/// Toggles renderers and enables or disables particle objects for the root and every
	/// descendant.
	/// </summary>
	public static void SetVisible( Transform root, bool visible )
	{
		Renderer renderer = root.gameObject.GetComponent<Renderer>();
		if ( renderer != null )
		{
			renderer.enabled = visible;
		}
		ParticleSystem particleSystem = root.gameObject.GetComponent<ParticleSystem>();
		if ( particleSystem != null )
		{
			particleSystem.gameObject.SetActive( visible );
		}
		foreach ( Transform child in root )
		{
			renderer = child.gameObject.GetComponent<Renderer>();
			if ( renderer != null )
			{
				renderer.enabled = visible;
			}
			particleSystem = child.gameObject.GetComponent<ParticleSystem>();
			if ( particleSystem != null )
			{
				particleSystem.gameObject.SetActive( visible );
			}
			SetVisible( child, visible );
		}
	}
	#endregion

	#region Public Camera Functions
	/// <summary>
	/// Plays the camera state named after the shake type and saves the camera pose the shake
	/// offsets from; it needs _camAnimator.
	/// </summary>
	private void StartCameraShake( CameraShakeType shakeMode )
	{
		_usingSkillCamera = true;
		_cameraShake = true;
		_oldCameraPosition = Camera.main.transform.position;
		_oldCameraRotation = Camera.main.transform.eulerAngles;
		_shakeAnimName = shakeMode.ToString();
		_shakeDelay = 1;
		_camAnimator.Play( "Base." + _shakeAnimName );
	}

	/// <summary>
	/// Copies the rig's pose to the main camera; mirrored skills reflect x through the character
	/// and negate yaw, so a character at x 0 and a rig at x 3 put the camera at x −3.
	/// </summary>
	private void SkillCameraUpdate()
	{
		if ( _skillCameraTransform != null && _usingSkillCamera )
		{
			if ( !_mirrorSkill )
			{
				Camera.main.transform.position = _skillCameraTransform.position;
				Camera.main.transform.eulerAngles = _skillCameraTransform.eulerAngles;
			} 
			else
			{
				Vector3 playerPos = gameObject.transform.position;
				Vector3 camPos = _skillCameraTransform.position;
				Vector3 newPos = playerPos + ( playerPos - camPos );
				Camera.main.transform.position = new Vector3( newPos.x, camPos.y, camPos.z );
				Vector3 euler = _skillCameraTransform.eulerAngles;
				Camera.main.transform.eulerAngles = new Vector3( euler.x, -euler.y, euler.z );
            }
		}
	}

	/// <summary>
	/// After _shakeDelay frames, waits until the shake state has started, ends the shake when the
	/// animator is back in dummy, and until then adds the rig's local offsets to the saved camera
	/// pose.
	/// </summary>
	private void CameraShakeUpdate()
	{
		if ( _cameraShake && _skillCameraTransform != null && _usingSkillCamera)
		{
			if( _shakeDelay > 0 )
			{
				_shakeDelay--;
				return;
			}
			if ( _camAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( _shakeAnimName ) )
			{
				_shakeStarted = true;
			}
			if ( _shakeStarted )
			{
				if ( _camAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( "dummy" ) )
				{
					EndCameraAnim();
					return;
				}
			}
			Vector3 shakeAngleOffset = _skillCameraTransform.localEulerAngles;
			shakeAngleOffset.y += 90.0f;	// HACK: use the camera euler angles to set rotation, somehow get the desired effect
			Camera.main.transform.eulerAngles = shakeAngleOffset + _oldCameraRotation;
			Camera.main.transform.position = _skillCameraTransform.localPosition + _oldCameraPosition;
		}
	}

	/// <summary>
	/// Runs only while the camera is taken over: it shows the target's props, swaps mirrored hands
	/// back, resets the camera animator, clears shake flags and returns the main camera to its
	/// saved pose.
	/// </summary>
	private void EndCameraAnim()
	{
		if ( _usingSkillCamera )
		{
			if ( _skillTarget != null )
			{
				_skillTarget.ShowProps();
			}
			if ( _mirrorSkill )
			{
				SwapHands( true );
			}
			if ( _camAnimator != null )
			{
				_camAnimator.Play( DefaultCameraState );
			}
			_usingSkillCamera = false;
			_cameraShake = false;
			_shakeStarted = false;
			Camera.main.transform.position = _oldCameraPosition;
			Camera.main.transform.eulerAngles = _oldCameraRotation;
			DynamicCamera.SetCurrentPosition( ref _oldCameraPosition );
		}
	}
	#endregion
	/// <summary>
	/// Most footstep sounds allowed at once across all characters.
	/// </summary>
	private static readonly int MaxNumFootsteps = 6;

	private static bool CanPlayFootstep()
	{
		return s_footstepCount < MaxNumFootsteps;
	}

	/// <summary>
	/// Removed again in OnFootstepSoundFinished.
	/// </summary>
	private void OnFootstepSoundCreated( TsAudio audio )
	{
		// callback called after audio is created and started playing
		// so now is our chance to add a 'finished' callback to detect when
		// the audio ends
		var audioFinishedCallback = new TsAudio.AudioFinishedCallback( OnFootstepSoundFinished );
		audio.OnAudioFinished += audioFinishedCallback;
	}

	/// <summary>
	/// A new delegate for the same method and instance equals the one added, so the unsubscribe
	/// works; the count never goes below 0.
	/// </summary>
	private void OnFootstepSoundFinished( TsAudio audio )
	{
		// footstep sound effect (audio, not audio object) finished playing
		// so mark this slot as available
		var audioFinishedCallback = new TsAudio.AudioFinishedCallback( OnFootstepSoundFinished );
		audio.OnAudioFinished -= audioFinishedCallback;
		--s_footstepCount;
		s_footstepCount = Math.Max( 0, s_footstepCount );
	}

	/// <summary>
	/// Looks up a scene object named like the enum value; for enemy-side characters ally and enemy
	/// in the name are swapped so effects land on the mirrored side. GameObject.Find returns only
	/// active objects, else null.
	/// </summary>
	private GameObject GetMapTarget( VfxMapTarget target )
	{
		if(target == VfxMapTarget.None)
		{
			return null;
		}
		string mapTarget = target.ToString();

		if ( _battleChar != null && _battleChar.Ally == eBATTLE_ALLY.BATTLE_ALLY_ENEMY )
		{
			if ( mapTarget.Contains( "ally" ) )
			{
				mapTarget = mapTarget.Replace( "ally", "enemy" );
			}
			else
			{
				mapTarget = mapTarget.Replace( "enemy", "ally" );
			}
		}

		return GameObject.Find( mapTarget );
	}
	
   public void HideTargetHpBars()
	{
		if ( AdditionalSkillTargets != null && AdditionalSkillTargets.Count > 0 )
		{
			foreach ( NkBattleChar battleChar in AdditionalSkillTargets )
			{
				if ( battleChar != null )
				{
					battleChar.ShowHideHPBar( true );
				}
			}
		}
	}

	/// <summary>
	/// Persistent effects are released and deleted when the character goes away.
	/// </summary>
	public void OnDestroy()
	{
		foreach(uint id in _persistentFx)
		{
			NrTSingleton<NkEffectManager>.Instance.MakeEffectPersistent( id, false );
			NrTSingleton<NkEffectManager>.Instance.DeleteEffect( id, false );
		}
		_persistentFx.Clear();
	}

	/// <summary>
	/// Only for camera skills in progress: an execution target is locked in the Executed pose after
	/// 2 frames, timers are zeroed and the attack finishes, so SkillCleanup runs on the next
	/// Update.
	/// </summary>
	public void AbortSkill()
	{
		if(_usingSkillCamera && _performingSkill)
		{
			if ( _skillType == SkillType.Execution )
			{
				_skillTarget._deathAnimName = ExecutionDeathLockName;
				_skillTarget._deathDisableDelay = 2;
				_skillTarget._needsDeathDisable = true;
			}
			_animStartTime = _currentSkillTime = 0.0f;
			OnAttackAnimFinished();
		}
	}

	/// <summary>
	/// Projectiles aim at the pelvis while retargeting runs, otherwise at the root.
	/// </summary>
	private Transform GetDefaultTarget()
	{
		if ( _targetRootBone != null)
		{
			return _targetRootBone.transform;
		}
		return transform;
	}

	/// <summary>
	/// Serialized authoring data for one animation event; string fields set to None, the default
	/// for effect names, are skipped by OnEvent.
	/// </summary>
	[Serializable]
	public class EventData
	{
		public string name = string.Empty;
		public string clipName = string.Empty;
		public AnimEventType eventType;
		public float time;

		// target fx spawning
		public string targetFx = "None";
		public string targetParent = string.Empty;
		public bool coupledTargetFx = true;

		// trigger fx spawning
		public string triggerFx = "None";
		public string triggerParent = string.Empty;
		public bool coupledTriggerFx = true;

		// projectile spawning
		public string triggerProjectileSource = string.Empty;
		public string triggerProjectileTarget = string.Empty;
		public string triggerProjectileFx = "None";
		public float triggerProjectileSpeed = 5.0f;
		public float triggerProjectileRotationRate = 30.0f;

		public string triggerProjectileHitFx = "None";
		public string triggerProjectileHitStatusFx = "None";
		public AudioItemTags.AudioItemTagLookupOptional triggerProjectileHitSound = new AudioItemTags.AudioItemTagLookupOptional( false );

		public string disableTriggerFx = string.Empty;
		public string disableTargetFx = string.Empty;

		// global fx placement
		public VfxMapTarget triggerMapTarget = VfxMapTarget.None;
		public bool groundTriggerFx = false;
		public bool positionalTriggerFx = false;

		public VfxMapTarget targetMapTarget = VfxMapTarget.None;
		public bool groundTargetFx = false;
		public bool positionalTargetFx = false;
		public bool persistentTargetFx = false;

		// skill hit animations are per character, not per skill (for when there are multiple targets)
		public AnimationTrigger targetHitAnimation;

		public VfxProjectile.Type triggerProjectileType = VfxProjectile.Type.None;
		public VfxProjectile.Rotation triggerProjectileRotation;
		public VfxMapTarget triggerProjectileMapTarget = VfxMapTarget.None;

		public AnimationTrigger projectileHitAnimation = AnimationTrigger.None;
		public bool applyDamageOnProjectileHit = false;

		// will only do this for main character
		public List<string> objectsToHide = null;
		public List<string> objectsToShow = null;

		public AudioItemTags.AudioItemTagLookupOptional sound = new AudioItemTags.AudioItemTagLookupOptional(false);

		public bool playFootstepSound = false;

		public bool applyDamage = false;
	}
}
#endregion
