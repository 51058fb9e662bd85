/*
 * Holds a small fixed set of voice ItemTag fields for pain, crit and death, in female and male
 * variants. Each is built from its field name and the group name returned by VOICE.ToString().
 */
namespace AudioItemTags
{
	public static class VOICE
	{
		public static readonly ItemTag FEMALE_CRIT = new ItemTag("FEMALE_CRIT", VOICE.ToString());

		public static readonly ItemTag FEMALE_DEATH = new ItemTag("FEMALE_DEATH", VOICE.ToString());

		public static readonly ItemTag FEMALE_PAIN = new ItemTag("FEMALE_PAIN", VOICE.ToString());

		public static readonly ItemTag MALE_CRIT = new ItemTag("MALE_CRIT", VOICE.ToString());

		public static readonly ItemTag MALE_DEATH = new ItemTag("MALE_DEATH", VOICE.ToString());

		public static readonly ItemTag MALE_PAIN = new ItemTag("MALE_PAIN", VOICE.ToString());

		/// <summary>
		/// Supplies the constant "VOICE" group string used by every initializer above. Because it
		/// is a method, the value is available during static initialization.
		/// </summary>
		public static string ToString()
		{
			return "VOICE";
		}
	}
}
