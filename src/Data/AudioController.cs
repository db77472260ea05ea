using System.Linq;
using UnityEngine;

/// <summary>
/// The sounds in play. Each plays through an AudioSource on its own object, "Audio:" plus its
/// name, under the main camera (or the given parent), and the object goes when the sound ends.
/// </summary>
public static class AudioController
{
	/// <summary>
	/// One sound in play; false once it has ended and its object is gone.
	/// </summary>
	public class Sound : MonoBehaviour
	{
		private AudioSource _source;
		/// <summary>
		/// When a timed sound stops, or -1 to play to the clip's end.
		/// </summary>
		private float _endTime = -1f;
		private bool _fading;
		private float _fadeFrom, _fadeTo, _fadeStart, _fadeTime;

		internal bool IsPlaying
		{
			get { return _source != null && _source.isPlaying; }
		}

		internal void Init(AudioSource source, float endTime)
		{
			_source = source;
			_endTime = endTime;
		}

		/// <summary>
		/// Changes the volume to volume over time seconds; a negative volume fades the sound out
		/// and ends it.
		/// </summary>
		public void Fade(float time, float volume)
		{
			_fading = true;
			_fadeFrom = _source.volume;
			_fadeTo = volume;
			_fadeStart = Time.time;
			_fadeTime = Mathf.Max(time, 0f);
		}

		internal void Stop()
		{
			_source.Stop();
			Destroy(gameObject);
		}

		private void Update()
		{
			if (_fading)
			{
				var k = _fadeTime > 0f ? Mathf.Clamp01((Time.time - _fadeStart) / _fadeTime) : 1f;
				_source.volume = Mathf.Lerp(_fadeFrom, Mathf.Max(_fadeTo, 0f), k);
				if (k >= 1f)
				{
					_fading = false;
					if (_fadeTo < 0f)
						_source.Stop();
				}
			}
			if (!_source.isPlaying || (_endTime >= 0f && Time.time >= _endTime))
				Stop();
		}
	}

	/// <summary>
	/// How many sounds are playing now.
	/// </summary>
	public static int SoundsCount
	{
		get { return Object.FindObjectsOfType<Sound>().Count(s => s.IsPlaying); }
	}

	/// <summary>
	/// Stops every sound in play.
	/// </summary>
	public static void StopAll()
	{
		foreach (var sound in Object.FindObjectsOfType<Sound>())
			sound.Stop();
	}

	/// <summary>
	/// Plays a clip; speed is the pitch, or with speedIsTime the seconds the sound lasts (a looping
	/// sound lasts until it is stopped). No sound, null, for a missing clip or no volume.
	/// </summary>
	internal static Sound Play(string name, AudioClip clip, float volume, float speed, bool speedIsTime, bool loop, float? timeStart, Transform parent)
	{
		if (clip == null || volume <= 0f)
			return null;
		var go = new GameObject("Audio:" + name);
		if (parent == null && Camera.main != null)
			parent = Camera.main.transform;
		if (parent != null)
			go.transform.SetParent(parent, false);
		var source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		if (!speedIsTime)
			source.pitch = speed;
		source.Play();
		if (timeStart.HasValue)
			source.time = timeStart.Value;
		var sound = go.AddComponent<Sound>();
		sound.Init(source, speedIsTime && !loop ? Time.time + Mathf.Abs(speed) : -1f);
		return sound;
	}
}
