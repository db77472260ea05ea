/*
 * Plays sounds attached to the main camera, and pairs an AnimBasic animation with a sound
 * stretched to its running time. PlayWithSound starts the animation, works out its duration in
 * seconds and passes it to PlaySound as a duration. PlaySound loads the clip from the Sounds
 * resources folder and plays it on a new AudioSource object under the camera. That object's
 * destruction is scheduled unless the sound loops.
 */
using Beldero.Utils;
using UnityEngine;

public static class TD_ScenarioPWS
{
    public static AudioSource PlaySound(string name, string audioName, string audio_path, float volume = 1, float speed = 1, bool speed_is_time = false, bool loop = false, float? time_start = new float?(), bool synchronAudio = false)
    {
        // Zero or negative volume, a missing clip or no main camera returns null with nothing
        // created.
        if (volume <= 0f) return null;
        var clip = (Resources.Load("Sounds/" + audioName) as AudioClip);
        if (clip == null) return null;
        return PlaySound(name, clip, volume, speed, speed_is_time, loop, time_start,synchronAudio);
    }

    public static AudioSource PlaySound(string name, AudioClip audio_clip, float volume = 1, float speed = 1, bool speed_is_time = false, bool loop = false, float? time_start = new float?(), bool synchronAudio = false)
    {
        if (volume <= 0f) return null;
        if (audio_clip == null) return null;
        var cam = Camera.main;
        if (cam == null) return null;
        var audio_obj = new GameObject("Audio:" + name + audio_clip.name);
        audio_obj.transform.ResetToParent(cam.transform);
        var audio = audio_obj.AddComponent<AudioSource>();
        audio.clip = audio_clip;
        audio.volume = volume;
        if (time_start.HasValue) audio.time = time_start.Value;
        var length = audio_clip.length / speed;
        // With speed_is_time the speed argument is a duration. The swap leaves length equal to it
        // and speed equal to the rate that fits the clip into it: a 2 s clip and 4 give rate 0.5
        // and length 4.
        if (speed_is_time) {
            float t = speed;
            speed = length;
            length = t;
        }
        audio.loop = loop;
        // The rate reaches the pitch only with synchronAudio; the destroy timer uses length either
        // way.
        if (synchronAudio) audio.pitch = speed;
        // Non-looping sources destroy themselves half a second after the end; a reversed (negative)
        // duration lasts as long.
        if (!loop) Object.Destroy(audio_obj, Mathf.Abs(length) + 0.5f);
        audio.Play();
        return audio;
    }

    public static AnimBasic PlayWithSound(GameObject obj, string name, string anim_name, string audioName, float anim_speed = 1f, bool speed_is_time = false, WrapMode wrap_mode = WrapMode.Default, float sound_volume = 1, bool unhide = false, float? time_start = new float?(), bool synchronAudio = false)
    {
        var anim = AnimBasic.Create(obj, anim_name);
        if (anim == null) return null;
        if (unhide) ObjectUtils.EnableAllComponents(obj, true, false, true, true);
        else anim.enabled = true;
        anim.wrapMode = wrap_mode;
        // With speed_is_time, anim_speed is a duration turned into a rate; otherwise it is scaled
        // by ScenarioUtils.AnimSpeed.
        if (speed_is_time) anim_speed = 1 / anim_speed;
        else anim_speed *= ScenarioUtils.AnimSpeed;
        
        anim.Play(anim_speed, speed_is_time);
        if (time_start.HasValue) anim.time = time_start.Value;
        float length = 0;
        // length is the running time in seconds, signed like the speed: a 3 s animation at rate
        // 1.5 gives 2, and the sound is then fitted to 2 s.
        if (speed_is_time) length = Mathf.Abs(1 / anim_speed);
        else length = anim.length / Mathf.Abs(anim_speed);
        length *= Mathf.Sign(anim_speed);

        // An empty audioName falls back to the animation's name.
        if (audioName == string.Empty) audioName = anim_name;
        PlaySound(name, audioName, anim_name, sound_volume, length, true, (wrap_mode == WrapMode.Loop), time_start,synchronAudio);
        return anim;
    }
}
