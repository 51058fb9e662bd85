/*
 * Turns a battle character's animation event data into runtime event objects, and flies skill
 * projectiles to their targets. CharacterAnimatorEvent.Create copies a CharacterAnimator.EventData
 * field by field. InitClips then binds the clip by name from the Animator that
 * Nr3DCharBase.AttachAnimator puts on the model's root. A VfxProjectile is fired on a new game
 * object and steps toward its target each frame. On landing it calls back the CharacterAnimator
 * held in its Animator field, then destroys its own game object.
 */
using System.Collections.Generic;
using UnityEngine;

// An animation event of a character, made from the character's event data and bound to the clip of the same name.
public class CharacterAnimatorEvent : Object
{
	/// <summary>
	/// Kept so that InitClips can look up the clip by the data's clipName after creation.
	/// </summary>
	public CharacterAnimator.EventData sourceData;
	public AnimationClip clip;
	public AnimEventType eventType;
	public float time;
	public string targetFx;
	public string targetParent;
	public bool coupledTargetFx;
	public string triggerFx;
	public string triggerParent;
	public bool coupledTriggerFx;
	public string triggerProjectileSource;
	public string triggerProjectileTarget;
	public string triggerProjectileFx;
	public float triggerProjectileSpeed;
	public float triggerProjectileRotationRate;
	public string triggerProjectileHitFx;
	public AudioItemTags.AudioItemTagLookupOptional triggerProjectileHitSound;
	public string disableTriggerFx;
	public string disableTargetFx;
	public VfxMapTarget triggerMapTarget;
	public bool groundTriggerFx;
	public bool positionalTriggerFx;
	public VfxMapTarget targetMapTarget;
	public bool groundTargetFx;
	public bool positionalTargetFx;
	public bool persistentTargetFx;
	public AnimationTrigger targetHitAnimation;
	public VfxProjectile.Type triggerProjectileType;
	public VfxProjectile.Rotation triggerProjectileRotation;
	public AnimationTrigger projectileHitAnimation;
	public bool applyDamageOnProjectileHit;
	public List<string> objectsToHide;
	public List<string> objectsToShow;
	public AudioItemTags.AudioItemTagLookupOptional soundLookup;
	public bool playFootStepSound;
	public bool applyDamage;

	/// <summary>
	/// The copy is shallow: objectsToHide and objectsToShow are the same list objects as in data,
	/// so a change to one shows in the other. The clip is not set here; InitClips sets it.
	/// </summary>
	public static CharacterAnimatorEvent Create(CharacterAnimator.EventData data)
	{
		CharacterAnimatorEvent e = new CharacterAnimatorEvent();
		e.name = data.name;
		e.sourceData = data;
		e.eventType = data.eventType;
		e.time = data.time;
		e.targetFx = data.targetFx;
		e.targetParent = data.targetParent;
		e.coupledTargetFx = data.coupledTargetFx;
		e.triggerFx = data.triggerFx;
		e.triggerParent = data.triggerParent;
		e.coupledTriggerFx = data.coupledTriggerFx;
		e.triggerProjectileSource = data.triggerProjectileSource;
		e.triggerProjectileTarget = data.triggerProjectileTarget;
		e.triggerProjectileFx = data.triggerProjectileFx;
		e.triggerProjectileSpeed = data.triggerProjectileSpeed;
		e.triggerProjectileRotationRate = data.triggerProjectileRotationRate;
		e.triggerProjectileHitFx = data.triggerProjectileHitFx;
		e.triggerProjectileHitSound = data.triggerProjectileHitSound;
		e.disableTriggerFx = data.disableTriggerFx;
		e.disableTargetFx = data.disableTargetFx;
		e.triggerMapTarget = data.triggerMapTarget;
		e.groundTriggerFx = data.groundTriggerFx;
		e.positionalTriggerFx = data.positionalTriggerFx;
		e.targetMapTarget = data.targetMapTarget;
		e.groundTargetFx = data.groundTargetFx;
		e.positionalTargetFx = data.positionalTargetFx;
		e.persistentTargetFx = data.persistentTargetFx;
		e.targetHitAnimation = data.targetHitAnimation;
		e.triggerProjectileType = data.triggerProjectileType;
		e.triggerProjectileRotation = data.triggerProjectileRotation;
		e.projectileHitAnimation = data.projectileHitAnimation;
		e.applyDamageOnProjectileHit = data.applyDamageOnProjectileHit;
		e.objectsToHide = data.objectsToHide;
		e.objectsToShow = data.objectsToShow;
		e.soundLookup = data.sound;
		e.playFootStepSound = data.playFootstepSound;
		e.applyDamage = data.applyDamage;
		return e;
	}

	// the clip of the character's animator that the event data names
	public void InitClips(CharacterAnimator animator)
	{
		Animator unityAnimator = animator.GetComponent<Animator>();
		// With no Animator or no controller, clip stays as it was, which is null right after
		// Create.
		if (unityAnimator == null || unityAnimator.runtimeAnimatorController == null)
		{
			return;
		}
		// The first clip whose name matches wins; if none matches, clip is left unchanged.
		foreach (AnimationClip animationClip in unityAnimator.runtimeAnimatorController.animationClips)
		{
			if (animationClip.name == sourceData.clipName)
			{
				clip = animationClip;
				return;
			}
		}
	}
}

// A projectile of a skill: flies to its target at its speed and tells the firing character when it lands.
public class VfxProjectile : MonoBehaviour
{
	public enum Type
	{
		None = 0,
		Straight,
		Prop,
	}

	public enum Rotation
	{
		None = 0,
		Spin,
	}

	public CharacterAnimator Animator;
	public CharacterAnimatorEvent EventInfo;

	/// <summary>
	/// A null target, never given or destroyed in flight, makes Update land at once.
	/// </summary>
	private Transform m_kTarget;
	private float m_fSpeed;
	private float m_fRotationRate;
	private Rotation m_eRotation;
	private uint m_nVfxId;

	public uint VfxId
	{
		get
		{
			return m_nVfxId;
		}
	}

	public void SetFxId(uint id)
	{
		m_nVfxId = id;
	}

	public static VfxProjectile FireProjectile(Type type, Rotation rotation, ref Vector3 startPos, Transform target, float speed, float rotationRate)
	{
		GameObject go = new GameObject("projectile");
		go.transform.position = startPos;
		return Launch(go, rotation, target, speed, rotationRate);
	}

	// a prop of the character (a thrown weapon) flies itself
	public static VfxProjectile FirePropProjectile(Type type, Rotation rotation, GameObject prop, Transform target, float speed, float rotationRate)
	{
		GameObject go = new GameObject("projectile");
		go.transform.position = prop.transform.position;
		// With worldPositionStays true the prop keeps its place. Because go sits at the prop's
		// position, the prop rides with zero offset and is destroyed with go on landing.
		prop.transform.SetParent(go.transform, true);
		return Launch(go, rotation, target, speed, rotationRate);
	}

	/// <summary>
	/// Animator and EventInfo stay null here; Land only calls back when the caller has set
	/// Animator.
	/// </summary>
	private static VfxProjectile Launch(GameObject go, Rotation rotation, Transform target, float speed, float rotationRate)
	{
		VfxProjectile projectile = go.AddComponent<VfxProjectile>();
		projectile.m_kTarget = target;
		projectile.m_fSpeed = speed;
		projectile.m_fRotationRate = rotationRate;
		projectile.m_eRotation = rotation;
		return projectile;
	}

	private void Update()
	{
		if (m_kTarget == null)
		{
			Land();
			return;
		}
		Vector3 toTarget = m_kTarget.position - transform.position;
		// The distance covered this frame: at speed 10 and deltaTime 0.02 the step is 0.2 units.
		float step = m_fSpeed * Time.deltaTime;
		// Within one step the projectile snaps onto the target and lands instead of overshooting.
		// For example, 0.15 units left with a step of 0.2 lands this frame.
		if (toTarget.magnitude <= step)
		{
			transform.position = m_kTarget.position;
			Land();
			return;
		}
		transform.position += toTarget.normalized * step;
		if (m_eRotation == Rotation.Spin)
		{
			// Spin turns the projectile m_fRotationRate degrees per second about its own z axis,
			// because the turn is multiplied on the right.
			transform.rotation = transform.rotation * Quaternion.Euler(0f, 0f, m_fRotationRate * Time.deltaTime);
		}
	}

	private void Land()
	{
		// The callback runs before Destroy, which takes effect at the end of the frame, so the
		// animator still sees a live projectile and its VfxId.
		if (Animator != null)
		{
			Animator.OnProjectileImpact(this);
		}
		Destroy(gameObject);
	}
}

// The animator of a battle character's model (comes with CharacterAnimator): its clips and its skill camera's are art
// we lack, so a skill plays as the attack.
public partial class Nr3DCharBase
{
	partial void AttachAnimator(object owner)
	{
		// The animator gets an AnimatorOverrideController created with no base controller.
		m_goRoot.AddComponent<Animator>().runtimeAnimatorController = new AnimatorOverrideController();
		// A child object with an Animator of its own, separate from the model's Animator on the
		// root.
		GameObject camAnim = new GameObject("camera_anim");
		camAnim.transform.SetParent(m_goRoot.transform, false);
		camAnim.AddComponent<Animator>().runtimeAnimatorController = new AnimatorOverrideController();
		CharacterAnimator animator = m_goRoot.AddComponent<CharacterAnimator>();
		// Events starts as an empty list, so the animator begins with no event data.
		animator.Events = new List<CharacterAnimator.EventData>();
		animator.SetBattleChar(owner);
	}

	public CharacterAnimator GetCharAnimator()
	{
		// Null before the root exists, or when no CharacterAnimator was added to it.
		return m_goRoot == null ? null : m_goRoot.GetComponent<CharacterAnimator>();
	}
}
