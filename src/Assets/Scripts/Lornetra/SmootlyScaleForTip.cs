/*
 * PlayMaker action that pulses the owner's scale evenly on all three axes each frame until
 * isEnabled is false.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
    public class SmootlyScaleForTip : FsmStateAction
    {
        public FsmOwnerDefault owner;
        public FsmBool isEnabled;
        
        private GameObject _currentGo;
        
        private float _amplitude = 0.03f;
        private Vector3 _scale = new Vector3(0,0,0);
            
        public override void OnEnter()
        {
            _currentGo = Fsm.GetOwnerDefaultTarget(owner);
        }
        
        public override void OnUpdate()
        {
            ChangeScale();

            if (!isEnabled.Value)
            {
                Finish();
            }
        }

        private void ChangeScale()
        {
            for (int i = 0; i < 3; i++)
            {
                // Ranges from 0.97 to 1.03 over about 2.5 seconds (2π/2.5). It is driven by
                // Time.time, so every instance pulses in phase.
                _scale[i] = _amplitude * Mathf.Sin(Time.time * 2.5f) + 1;
            }

            _currentGo.transform.localScale = _scale;
        }
    }
}
