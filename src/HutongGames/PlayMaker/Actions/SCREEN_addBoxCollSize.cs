/*
 * Grows the owner's BoxCollider by addSize in x and y and leaves z alone. Each entry adds again,
 * so repeated entries accumulate and negative values shrink it.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("SCREEN")]
    public class SCREEN_addBoxCollSize : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmVector2 addSize;

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            var coll = go.GetComponent<BoxCollider>();
            Vector3 size = coll.size;
            size.x += addSize.Value.x;
            size.y += addSize.Value.y;
            coll.size = size;
            Finish();
        }
    }
}
