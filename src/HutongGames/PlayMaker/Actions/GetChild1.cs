/*
 * Finds a descendant of the owner by exact name, searching depth first, and stores the first
 * match, or null, in storeResult; the owner itself is never compared.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Monster_GameObject")]
	[Tooltip("Finds the Child of a GameObject by Name and/or Tag. Use this to find attach points etc. NOTE: This action will search recursively through all children and return the first match; To find a specific child use Find Child.")]
	public class GetChild1 : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject to search.")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("The name of the child to search for.")]
		public FsmString childName;
		[UIHint(UIHint.Variable)]
		[RequiredField]
		[Tooltip("Store the result in a GameObject variable.")]
		public FsmGameObject storeResult;
		
			
		public override void Reset()
		{
			gameObject = null;
			childName = string.Empty;
			storeResult = null;	
		}

		public override void OnEnter()
		{
			storeResult.Value = DoGetChildByName(Fsm.GetOwnerDefaultTarget(gameObject), childName.Value);			
			Finish();
		}
		
		// Utility

		static GameObject DoGetChildByName(GameObject root, string name)
		{
			if (root == null) return null;
			
			foreach (Transform child in root.transform)
			{
				// A null or empty name never matches, so the whole tree is walked and null is
				// returned. Each child is tested before its subtree, in sibling order, so a deep
				// match inside an earlier child wins over a shallower later one.
				if (!string.IsNullOrEmpty(name) && child.name == name)
				{
					return child.gameObject;
				}
				
				GameObject found = DoGetChildByName(child.gameObject, name);
				
				if (found != null)
				{
					return found;
				}			
			}
			
			return null;
		}
		
	}
}
