using UnityEngine;

// The game's sound switches: music and sound effects on or off, kept in the player's settings (the profile and battle
// menus' toggles); an instance is one playing sound.
public class TsAudio
{
	private const string MUSIC_ENABLED_KEY = "MusicEnabled";
	private const string SFX_ENABLED_KEY = "SFXEnabled";

	public delegate void AudioFinishedCallback(TsAudio audio);

	// a playing sound tells its listeners when it has ended
	public event AudioFinishedCallback OnAudioFinished;

	public static bool IsMusicEnabled()
	{
		return PlayerPrefs.GetInt(MUSIC_ENABLED_KEY, 1) == 1;
	}

	public static bool IsSFXEnabled()
	{
		return PlayerPrefs.GetInt(SFX_ENABLED_KEY, 1) == 1;
	}

	public static void SetMusicEnabled(bool bEnabled)
	{
		PlayerPrefs.SetInt(MUSIC_ENABLED_KEY, bEnabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void SetSFXEnabled(bool bEnabled)
	{
		PlayerPrefs.SetInt(SFX_ENABLED_KEY, bEnabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void Finish()
	{
		if (OnAudioFinished != null)
		{
			OnAudioFinished(this);
		}
	}
}
