using UnityEngine;

// Plays a sound of the audio banks at once. The banks' clips are art that is not shipped: the sound is announced
// in the log, as the player's output shows it.
public static class NrSound
{
	public static void ImmedatePlay(ItemTag tag)
	{
		if (null != tag)
		{
			ImmedatePlay(tag.Category, tag.Name);
		}
	}

	public static void ImmedatePlay(string category, string name)
	{
		Debug.Log("[Sound] " + category + "." + name);
	}
}
