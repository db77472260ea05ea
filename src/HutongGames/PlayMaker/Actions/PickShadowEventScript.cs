/*
 * Searches the ParentShadow hierarchy for objects named "Shadow_" plus the ParentGO name with its
 * first seven characters dropped, and picks the first one within Distance of the owner in the XY
 * plane. FindShadows fills the shadows list depth-first, starting with the root itself. OnEnter
 * scans the list in that order, stores the first close match and sends CorrectShadowFounded, or
 * sends Not; either way it finishes at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Monster_GameObject")]
    public class PickShadowEventScript : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmGameObject ParentShadow;
        public FsmGameObject ParentGO;

        public FsmGameObject store;
        public FsmFloat Distance;

        public FsmEvent CorrectShadowFounded;
        public FsmEvent Not;

        private List<Transform> shadows;

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            var shadowRoot = ParentShadow.Value;

            shadows = new List<Transform>();
            // Substring(7) needs a ParentGO name of at least seven characters, e.g. "Letter_A"
            // gives the target name "Shadow_A".
            FindShadows(shadowRoot.transform, "Shadow_" + ParentGO.Value.name.Substring(7));
            for (int i = 0; i < shadows.Count; i++)
            {
                var shadow = shadows[i].gameObject;
                if (range(shadow.transform.position - go.transform.position) < Distance.Value)
                {
                    store.Value = shadow;
                    Fsm.Event(CorrectShadowFounded);
                    Finish();
                    return;
                }
            }

            Fsm.Event(Not);
            Finish();
        }

        public void FindShadows(Transform t, string name)
        {
            if(t.name == name)
            {
                shadows.Add(t);
            }
            foreach (Transform child in t)
                FindShadows(child, name);
        }

        /// <summary>
        /// Drops z, so an offset of (3, 4, 9) gives 5; the test against Distance is strict.
        /// </summary>
        public float range(Vector3 V)
        {
            return Mathf.Sqrt(V.x * V.x + V.y * V.y);
        }
    }
}
