/*
 * PlayMaker action that loads a GameObject asset from Resources by path and stores the asset
 * itself, without instantiating it, in storeGo.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Assets.Scripts.Lornetra
{
    [ActionCategory("Lornetra_GameObject")]
    public class CreateGoFromResource : FsmStateAction
    {
        public FsmString neededObjectPath;
        public FsmGameObject storeGo;

        public override void OnEnter()
        {
            // Gives null when no asset exists at the path.
            storeGo.Value = Resources.Load<GameObject>(neededObjectPath.Value);
            Finish();
        }
    }
}
