namespace AudioChannelTags
{
	// The mixer channels a sound plays on.
	public enum Channels
	{
		SFX = 0,
		BGM,
	}
}
