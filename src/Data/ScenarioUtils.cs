using Beldero.Utils;
using UnityEngine;

/// <summary>
/// Sounds and animations with their sounds, as the scenario scripts start them.
/// </summary>
public static class ScenarioUtils
{
	/// <summary>
	/// Factor on the speed of every animation started through PlayWithSound.
	/// </summary>
	public static float AnimSpeed = 1f;

	/// <summary>
	/// Plays a clip under the main camera; speed is the pitch, or with speedIsTime the seconds it
	/// lasts. Null for a missing clip or no volume.
	/// </summary>
	public static AudioController.Sound PlaySound(AudioClip clip, float volume, float speed = 1f, bool speedIsTime = false, bool loop = false)
	{
		return clip == null ? null : AudioController.Play(clip.name, clip, volume, speed, speedIsTime, loop, null, null);
	}

	/// <summary>
	/// Plays the object's animation clip with the sound of the same name (Resources
	/// "Sounds/&lt;clip&gt;"); a negative speed plays it backwards. Null when the object has no
	/// such clip.
	/// </summary>
	public static AnimBasic PlayWithSound(this GameObject obj, string clip, float speed = 1f, bool speedIsTime = false, WrapMode wrapMode = WrapMode.Default, float volume = 1f)
	{
		AudioController.Sound sound;
		return Anim.PlayWithSound(out sound, obj, clip, speed, speedIsTime, wrapMode, volume, null, false);
	}
}
