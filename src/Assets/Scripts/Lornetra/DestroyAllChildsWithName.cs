/*
 * PlayMaker action that destroys every direct child of neededObject whose name contains
 * nameToDestroy, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Assets.Scripts.Lornetra
{
    public class DestroyAllChildsWithName : FsmStateAction
    {
        public FsmGameObject neededObject;
        public FsmString nameToDestroy;

        public override void OnEnter()
        {
            // Only direct children are visited. Destroy is deferred to the end of the frame, so
            // removing children here does not change the collection being iterated.
            foreach (Transform go in neededObject.Value.transform)
            {
                var recipientGo = go.gameObject;
                if (recipientGo.name.Contains(nameToDestroy.Value))
                {
                    Object.Destroy(recipientGo);
                }
            }
            Finish();
        }

    }
}
