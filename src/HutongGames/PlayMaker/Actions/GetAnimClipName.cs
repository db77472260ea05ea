using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// This class return the name of our animation from animation.Play(....)
    /// </summary>

    //NOt work with -1 speed
    [ActionCategory("Monster_Animation")]
    [Tooltip("Not Work With -1 Speed!!!")]
    public class GetAnimClipName : FsmStateAction
	{
		//GO which contain animation
        [RequiredField]
        [Tooltip("Game Object to play the animation on.")]
        public FsmOwnerDefault gameObject;
		
		//our animation clip
        [UIHint(UIHint.Animation)]
        [Tooltip("The name of the animation to play.")]
        public FsmString animName;
        
		//Storing name
        public FsmString Store;
        
		//When entering we just transfer between them
        public override void OnEnter()
        {	
            // Only the configured name is copied. The Animation component is never read, so this
            // is not what is actually playing.
            Store.Value = animName.Value;
			
            Finish();
        }
    }
}
