using UnityEngine;

namespace Beldero.Utils {
    /// <summary>
    /// One clip of an object's legacy Animation, played at a speed.
    /// </summary>
    public class AnimBasic {
        private readonly Animation _animation;
        private readonly AnimationState _state;

        private AnimBasic(Animation animation, AnimationState state) {
            _animation = animation;
            _state = state;
        }

        /// <summary>
        /// Null when the object has no Animation or the Animation no such clip.
        /// </summary>
        public static AnimBasic Create(GameObject obj, string clip) {
            var animation = obj != null ? obj.GetComponent<Animation>() : null;
            var state = animation != null ? animation[clip] : null;
            return state != null ? new AnimBasic(animation, state) : null;
        }

        public bool enabled {
            get { return _animation.enabled; }
            set { _animation.enabled = value; }
        }

        public WrapMode wrapMode {
            get { return _state.wrapMode; }
            set { _state.wrapMode = value; }
        }

        public float time {
            get { return _state.time; }
            set { _state.time = value; }
        }

        /// <summary>
        /// The clip's length in seconds at speed 1.
        /// </summary>
        public float length {
            get { return _state.length; }
        }

        /// <summary>
        /// Plays the clip from its start, or from its end for a negative speed. With speedIsTime
        /// the speed is in clip lengths per second (1 / the seconds the whole clip takes).
        /// </summary>
        public void Play(float speed, bool speedIsTime) {
            if (speedIsTime) _state.normalizedSpeed = speed;
            else _state.speed = speed;
            _animation.Play(_state.name);
            _state.time = speed < 0 ? _state.length : 0f;
        }
    }
}
