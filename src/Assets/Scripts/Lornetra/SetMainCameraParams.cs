/*
 * PlayMaker action that sets the main camera's orthographic size and field of view, skipping any
 * value that is 0, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Assets.Scripts.Lornetra
{
    [ActionCategory("Lornetra_Misc")]
    public class SetMainCameraParams : FsmStateAction
    {
        public FsmFloat orthographicSize;
        public FsmFloat fieldOfView;

        public override void OnEnter()
        {
            // Camera.main is null when no enabled camera is tagged MainCamera, and the assignments
            // below would then throw.
            var camera = Camera.main;
            // 0 means "leave unchanged", so neither property can be set to 0 through this action.
            if (orthographicSize.Value != 0)
            {
                camera.orthographicSize = orthographicSize.Value;
            }
            if (fieldOfView.Value != 0)
            {
                camera.fieldOfView = fieldOfView.Value;
            }

            this.Finish();
        }
    }
}
