using UnityEngine;

// Plays a sound of the audio banks at once. The banks' clips are art that is not shipped: the sound is announced
// in the log, as the player's output shows it.
public static class NrSound
{
	public delegate void AudioCreatedCallback(TsAudio audio);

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

	public static void ImmedatePlay(ItemTag tag, AudioChannelTags.Channels channel)
	{
		if (null != tag)
		{
			Debug.Log("[Sound] " + channel + ": " + tag.Category + "." + tag.Name);
		}
	}

	// the caller gets the playing sound (to learn when it ends); a sound without a clip ends at once
	public static void ImmedatePlay(ItemTag tag, AudioCreatedCallback onCreated)
	{
		if (null == tag)
		{
			return;
		}
		ImmedatePlay(tag);
		TsAudio audio = new TsAudio();
		if (onCreated != null)
		{
			onCreated(audio);
		}
		audio.Finish();
	}
}
