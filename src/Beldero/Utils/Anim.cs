using UnityEngine;

namespace Beldero.Utils {
    /// <summary>
    /// Animation clips played with their sounds.
    /// </summary>
    public static class Anim {
        public static AnimBasic PlayWithSound(GameObject obj, string clip) {
            AudioController.Sound sound;
            return PlayWithSound(out sound, obj, clip, 1f, false, WrapMode.Default, 1f, null, false);
        }

        /// <summary>
        /// Plays the object's clip and the sound of the same name (Resources "Sounds/&lt;clip&gt;"),
        /// which lasts as long as the animation, or as long as it loops. Speed is a factor on
        /// ScenarioUtils.AnimSpeed (negative plays backwards), or with speedIsTime the seconds the
        /// clip takes; unhide switches the object's renderers and behaviours on first. Null, and
        /// no sound, when the object has no such clip.
        /// </summary>
        public static AnimBasic PlayWithSound(out AudioController.Sound sound, GameObject obj, string clip, float speed, bool speedIsTime, WrapMode wrapMode, float volume, float? timeStart, bool unhide) {
            sound = null;
            var anim = AnimBasic.Create(obj, clip);
            if (anim == null) return null;
            if (unhide) ObjectUtils.EnableAllComponents(obj, true, false, true, true);
            else anim.enabled = true;
            anim.wrapMode = wrapMode;
            speed = speedIsTime ? 1f / speed : speed * ScenarioUtils.AnimSpeed;
            anim.Play(speed, speedIsTime);
            if (timeStart.HasValue) anim.time = timeStart.Value;
            var seconds = speedIsTime ? Mathf.Abs(1f / speed) : anim.length / Mathf.Abs(speed);
            sound = Audio.PlaySound(clip, volume, seconds, true, wrapMode == WrapMode.Loop, timeStart, null);
            return anim;
        }
    }
}
