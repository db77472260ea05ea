using UnityEngine;

namespace Beldero.Utils {
    /// <summary>
    /// Sounds played by their path under Resources "Sounds/".
    /// </summary>
    public static class Audio {
        public static AudioController.Sound PlaySound(string path) {
            return PlaySound(path, 1f, 1f, false, false, null, null);
        }

        /// <summary>
        /// Plays "Sounds/&lt;path&gt;"; speed is the pitch, or with speedIsTime the seconds the
        /// sound lasts. It starts timeStart seconds in when given and sits under parent, else
        /// under the main camera. Null when there is no such sound or no volume.
        /// </summary>
        public static AudioController.Sound PlaySound(string path, float volume, float speed, bool speedIsTime, bool loop, float? timeStart, Transform parent) {
            var clip = Resources.Load("Sounds/" + path) as AudioClip;
            return AudioController.Play(path, clip, volume, speed, speedIsTime, loop, timeStart, parent);
        }
    }
}
