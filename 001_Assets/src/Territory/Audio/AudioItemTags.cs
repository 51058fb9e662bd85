/*
 * Named sounds of the audio banks, grouped by category: each class name matches the category
 * string its tags carry.
 */
namespace AudioItemTags
{
	public static class UI
	{
		/// <summary>
		/// The first argument repeats the field name, so NrSound logs this as "UI.FLAIR_POPPER".
		/// </summary>
		public static readonly ItemTag FLAIR_POPPER = new ItemTag("FLAIR_POPPER", "UI");
		public static readonly ItemTag FLAIR_POPPER2 = new ItemTag("FLAIR_POPPER2", "UI");
		public static readonly ItemTag GACHA_CRATE_DISAPPEAR = new ItemTag("GACHA_CRATE_DISAPPEAR", "UI");
		public static readonly ItemTag GACHA_CRATE_DROP1 = new ItemTag("GACHA_CRATE_DROP1", "UI");
		public static readonly ItemTag GACHA_CRATE_DROP2 = new ItemTag("GACHA_CRATE_DROP2", "UI");
		public static readonly ItemTag GACHA_CRATE_DROP3 = new ItemTag("GACHA_CRATE_DROP3", "UI");
		public static readonly ItemTag GACHA_CRATE_DROP4 = new ItemTag("GACHA_CRATE_DROP4", "UI");
		public static readonly ItemTag GACHA_CRATE_OPEN = new ItemTag("GACHA_CRATE_OPEN", "UI");
		public static readonly ItemTag GACHA_CRATE_OPEN_SOLDIER = new ItemTag("GACHA_CRATE_OPEN_SOLDIER", "UI");
		public static readonly ItemTag REWARD = new ItemTag("REWARD", "UI");
	}

	public static class BATTLE
	{
		public static readonly ItemTag ABILITY_PUPPET_ALT1 = new ItemTag("ABILITY_PUPPET_ALT1", "BATTLE");
	}

	public static class BGM
	{
		public static readonly ItemTag BATTLE_BGM_PHASE_DEFEAT = new ItemTag("BATTLE_BGM_PHASE_DEFEAT", "BGM");
		public static readonly ItemTag BATTLE_BGM_PHASE_VICTORY = new ItemTag("BATTLE_BGM_PHASE_VICTORY", "BGM");
	}
}
