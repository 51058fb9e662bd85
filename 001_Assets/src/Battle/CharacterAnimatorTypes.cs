using System.Collections.Generic;
using UnityEngine;

// The animator triggers of a battle character (Animator parameters of the same names).
public enum AnimationTrigger
{
	None = 0,
	Idle,
	Run,
	Attack,
	Damage,
	CriDamage,
	Victory,
	Die,
}

// The skill animations of a battle character.
public enum SkillType
{
	Skill1 = 0,
	Skill2,
	Execution,
	Gear,
}

// How a skill animation plays: alone, or with the target's animation synced to it.
public enum SkillBehavior
{
	Normal = 0,
	clip,
	SyncedAnim,
}

// Map nodes effects can be placed on ("ally"/"enemy" are swapped for the enemy side); the names are the nodes' names.
public enum VfxMapTarget
{
	None = 0,
	ally_center,
	enemy_center,
	battle_center,
}

// Whether an effect plays on the character that triggers the event or on its target.
public enum EventFxType
{
	Trigger = 0,
	Target,
}

// The axes a weapon prop is mirrored on when the character faces the other way.
public enum WeaponAxis
{
	X = 0,
	Y,
	Z,
	XY,
	XZ,
	YZ,
	XYZ,
}

// The kinds of animation events (only normal events are handled).
public enum AnimEventType
{
	Normal = 0,
	clip,
}

// The battle map's sounds: the footstep sound of its ground.
public class BattleMapAudio
{
	private ItemTag m_kFootstep;

	public BattleMapAudio(ItemTag footstep)
	{
		m_kFootstep = footstep;
	}

	public ItemTag GetFootstepSoundTag
	{
		get
		{
			return m_kFootstep;
		}
	}
}
