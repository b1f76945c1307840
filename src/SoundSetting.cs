using UnityEngine;

/// <summary>
/// The game's saved sound and music switches (1 = on, the default).
/// </summary>
public static class SoundSetting {

	/// <summary>
	/// Puts the source under the saved sound setting, or the music setting when isMusic is set.
	/// </summary>
	public static void AdditionSoundAudio(AudioSource source, bool isMusic)
	{
		source.mute = PlayerPrefs.GetInt (isMusic ? "MusicOn" : "SoundOn", 1) == 0;
	}
}
