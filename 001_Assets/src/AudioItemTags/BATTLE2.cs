/*
 * Declares a fixed catalogue of ItemTag objects for the battle sound group, one public static
 * readonly field per sound. Each field is built once, when the BATTLE2 class is first initialized.
 * Each field passes two strings to the ItemTag constructor: its own field name as text, and the
 * group name returned by BATTLE2.ToString(). Callers read the fields directly, and nothing here
 * changes them after construction.
 */
namespace AudioItemTags
{
	/// <summary>
	/// The static initializers run in declaration order. Because the group name comes from a method
	/// call and not from a static string field, every initializer gets "BATTLE2" whatever its
	/// position. A static readonly string field declared further down would still be null when
	/// earlier initializers ran.
	/// </summary>
	public static class BATTLE2
	{
		/// <summary>
		/// The first argument spells out the field name exactly. When adding a tag, keep the two
		/// identical so that the string and the field name match.
		/// </summary>
		public static readonly ItemTag IMPACT_BAT = new ItemTag("IMPACT_BAT", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_BUTT_SMACK_TAUNT = new ItemTag("IMPACT_BUTT_SMACK_TAUNT", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_ELECTRIC_PADDLE_SPARKS = new ItemTag("IMPACT_ELECTRIC_PADDLE_SPARKS", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_GRENADE_EXPLOSION = new ItemTag("IMPACT_GRENADE_EXPLOSION", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_MACE = new ItemTag("IMPACT_MACE", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_PIPE_BOMB_EXPLOSION = new ItemTag("IMPACT_PIPE_BOMB_EXPLOSION", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_PIPE_WRENCH = new ItemTag("IMPACT_PIPE_WRENCH", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_TACKLE = new ItemTag("IMPACT_TACKLE", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_TRASH_SHIELD_STOP_SIGN = new ItemTag("IMPACT_TRASH_SHIELD_STOP_SIGN", BATTLE2.ToString());

		/// <summary>
		/// PROJECTILE_ entries are grouped by prefix only. Nothing in this class sorts or checks
		/// them, so new fields can go anywhere in the list.
		/// </summary>
		public static readonly ItemTag PROJECTILE_DYNAMITE_FIREWORKS = new ItemTag("PROJECTILE_DYNAMITE_FIREWORKS", BATTLE2.ToString());

		public static readonly ItemTag PROJECTILE_GENERIC_THROW = new ItemTag("PROJECTILE_GENERIC_THROW", BATTLE2.ToString());

		public static readonly ItemTag PROJECTILE_GLASS_BOTTLE_SHATTER = new ItemTag("PROJECTILE_GLASS_BOTTLE_SHATTER", BATTLE2.ToString());

		public static readonly ItemTag PROJECTILE_GRENADE_THROW_PIN = new ItemTag("PROJECTILE_GRENADE_THROW_PIN", BATTLE2.ToString());

		/// <summary>
		/// The _ALT_1 variant is its own field with its own string, so it yields a separate ItemTag
		/// object from PROJECTILE_GRENADE_THROW_PIN.
		/// </summary>
		public static readonly ItemTag PROJECTILE_GRENADE_THROW_PIN_ALT_1 = new ItemTag("PROJECTILE_GRENADE_THROW_PIN_ALT_1", BATTLE2.ToString());

		public static readonly ItemTag PROJECTILE_PIPE_BOMB_THROW = new ItemTag("PROJECTILE_PIPE_BOMB_THROW", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_ASSAULT_2 = new ItemTag("WEAPON_ASSAULT_2", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_ASSAULT_AUTO_2 = new ItemTag("WEAPON_ASSAULT_AUTO_2", BATTLE2.ToString());

		/// <summary>
		/// The EXECUTE and MELEE chainsaw tags are separate fields. Code that picks one of the two
		/// must reference each by name.
		/// </summary>
		public static readonly ItemTag WEAPON_CHAINSAW_ALPHA_EXECUTE = new ItemTag("WEAPON_CHAINSAW_ALPHA_EXECUTE", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_CHAINSAW_ALPHA_MELEE = new ItemTag("WEAPON_CHAINSAW_ALPHA_MELEE", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_DOUBLE_BARREL_SHOTGUN = new ItemTag("WEAPON_DOUBLE_BARREL_SHOTGUN", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_ELECTRIC_PADDLES = new ItemTag("WEAPON_ELECTRIC_PADDLES", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_NAPALM_MISSILE = new ItemTag("WEAPON_NAPALM_MISSILE", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_PISTOL_2 = new ItemTag("WEAPON_PISTOL_2", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_REVOLVER_2 = new ItemTag("WEAPON_REVOLVER_2", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_REVOLVER_CHAMBER_SPIN = new ItemTag("WEAPON_REVOLVER_CHAMBER_SPIN", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_REVOLVER_COCK_BACK = new ItemTag("WEAPON_REVOLVER_COCK_BACK", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_REVOLVER_EMPTY_SHOT = new ItemTag("WEAPON_REVOLVER_EMPTY_SHOT", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_SHOTGUN_2 = new ItemTag("WEAPON_SHOTGUN_2", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_STICKY_BOMB_CHARGE_UP = new ItemTag("WEAPON_STICKY_BOMB_CHARGE_UP", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_SUB_AUTO_2 = new ItemTag("WEAPON_SUB_AUTO_2", BATTLE2.ToString());

		/// <summary>
		/// From here the entries no longer follow the category-prefix order used above. Declaration
		/// order has no effect on the values, since every field gets the same group string.
		/// </summary>
		public static readonly ItemTag WEAPON_PROD_SWOOSH = new ItemTag("WEAPON_PROD_SWOOSH", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_JUG_SHATTER = new ItemTag("IMPACT_JUG_SHATTER", BATTLE2.ToString());

		public static readonly ItemTag ABILITY_IV_DRIP = new ItemTag("ABILITY_IV_DRIP", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_BOOT_DRAG = new ItemTag("IMPACT_BOOT_DRAG", BATTLE2.ToString());

		public static readonly ItemTag ABILITY_JUG_SWASH = new ItemTag("ABILITY_JUG_SWASH", BATTLE2.ToString());

		public static readonly ItemTag ABILITY_DRINK_SPIT = new ItemTag("ABILITY_DRINK_SPIT", BATTLE2.ToString());

		/// <summary>
		/// IMPACT_RICHOCHET and the later IMPACT_RICOCHET carry different strings, so they are two
		/// distinct tags. Renaming either one changes the text passed to ItemTag.
		/// </summary>
		public static readonly ItemTag IMPACT_RICHOCHET = new ItemTag("IMPACT_RICHOCHET", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_FIRE_EXTINGUISHER_EXPLOSION = new ItemTag("IMPACT_FIRE_EXTINGUISHER_EXPLOSION", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_SHOTGUN_PUMP = new ItemTag("WEAPON_SHOTGUN_PUMP", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_NECK_BREAK = new ItemTag("IMPACT_NECK_BREAK", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_RICOCHET = new ItemTag("IMPACT_RICOCHET", BATTLE2.ToString());

		public static readonly ItemTag FOOTSTEP_DIRT_SCRAPE = new ItemTag("FOOTSTEP_DIRT_SCRAPE", BATTLE2.ToString());

		public static readonly ItemTag ABILITY_LATIN_DRUM_LOOP = new ItemTag("ABILITY_LATIN_DRUM_LOOP", BATTLE2.ToString());

		/// <summary>
		/// The ALT2 variant is a third separate ricochet tag with its own string.
		/// </summary>
		public static readonly ItemTag IMPACT_RICOCHET_ALT2 = new ItemTag("IMPACT_RICOCHET_ALT2", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_SHOVEL_HIT = new ItemTag("IMPACT_SHOVEL_HIT", BATTLE2.ToString());

		public static readonly ItemTag IMPACT_SLEDGE_HAMMER = new ItemTag("IMPACT_SLEDGE_HAMMER", BATTLE2.ToString());

		public static readonly ItemTag PROJECTILE_SHOW_GRENADE_PULL_PIN = new ItemTag("PROJECTILE_SHOW_GRENADE_PULL_PIN", BATTLE2.ToString());

		public static readonly ItemTag PROJECTILE_THROW_KNIFE = new ItemTag("PROJECTILE_THROW_KNIFE", BATTLE2.ToString());

		public static readonly ItemTag PROJECTILE_THROWING_STAR = new ItemTag("PROJECTILE_THROWING_STAR", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_HOLSTER = new ItemTag("WEAPON_HOLSTER", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_JACKHAMMER_MELEE = new ItemTag("WEAPON_JACKHAMMER_MELEE", BATTLE2.ToString());

		/// <summary>
		/// The jackhammer execute sound is split into PT1 and PT2 fields. Each part has its own
		/// tag, and this class sets no order between them.
		/// </summary>
		public static readonly ItemTag WEAPON_JACKHAMMER_EXECUTE_PT1 = new ItemTag("WEAPON_JACKHAMMER_EXECUTE_PT1", BATTLE2.ToString());

		public static readonly ItemTag WEAPON_JACKHAMMER_EXECUTE_PT2 = new ItemTag("WEAPON_JACKHAMMER_EXECUTE_PT2", BATTLE2.ToString());

		public static readonly ItemTag ABILITY_BEES = new ItemTag("ABILITY_BEES", BATTLE2.ToString());

		public static readonly ItemTag ABILITY_PRE_LASER = new ItemTag("ABILITY_PRE_LASER", BATTLE2.ToString());

		public static readonly ItemTag ABILITY_FART = new ItemTag("ABILITY_FART", BATTLE2.ToString());

		/// <summary>
		/// The four CYMBAL_ fields differ only in their suffix (SHORT, MED, LONG, LONGER). Each is
		/// an independent ItemTag.
		/// </summary>
		public static readonly ItemTag CYMBAL_SHORT = new ItemTag("CYMBAL_SHORT", BATTLE2.ToString());

		public static readonly ItemTag CYMBAL_MED = new ItemTag("CYMBAL_MED", BATTLE2.ToString());

		public static readonly ItemTag CYMBAL_LONG = new ItemTag("CYMBAL_LONG", BATTLE2.ToString());

		public static readonly ItemTag CYMBAL_LONGER = new ItemTag("CYMBAL_LONGER", BATTLE2.ToString());

		/// <summary>
		/// ROBOT_ALL and ROBOT_PART1 through ROBOT_PART4 are five independent fields. This class
		/// does not link the whole to its parts.
		/// </summary>
		public static readonly ItemTag ROBOT_ALL = new ItemTag("ROBOT_ALL", BATTLE2.ToString());

		public static readonly ItemTag ROBOT_PART1 = new ItemTag("ROBOT_PART1", BATTLE2.ToString());

		public static readonly ItemTag ROBOT_PART2 = new ItemTag("ROBOT_PART2", BATTLE2.ToString());

		public static readonly ItemTag ROBOT_PART3 = new ItemTag("ROBOT_PART3", BATTLE2.ToString());

		public static readonly ItemTag ROBOT_PART4 = new ItemTag("ROBOT_PART4", BATTLE2.ToString());

		public static readonly ItemTag ABILITY_FIREWORK = new ItemTag("ABILITY_FIREWORK", BATTLE2.ToString());

		public static readonly ItemTag ABILITY_LASER_SHORT = new ItemTag("ABILITY_LASER_SHORT", BATTLE2.ToString());

		public static readonly ItemTag ABILITY_LASER_SHORT2 = new ItemTag("ABILITY_LASER_SHORT2", BATTLE2.ToString());

		/// <summary>
		/// Returns the constant group name that every field initializer above passes as its second
		/// ItemTag argument. Changing this string changes the group of every tag in the class at
		/// once.
		/// </summary>
		public static string ToString()
		{
			return "BATTLE2";
		}
	}
}
