/*
 * Adds a blink highlight on entry. For a letter, Shadow_Blink goes on every object under
 * parentShadow, itself included, named Shadow_ plus parentGo's name without its Letter_ prefix;
 * otherwise HighlightingDetail goes on parentShadow alone.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOXES")]
	public class BOX_AddShadowBlink : FsmStateAction
	{
		public FsmGameObject parentShadow;
		public FsmGameObject parentGo;
		public FsmBool isLetter = true;
		public override void OnEnter()
		{
			var shadowLetter = parentShadow.Value;
			if (isLetter.Value)
				AddBlink(shadowLetter.transform, "Shadow_" + parentGo.Value.name.Replace("Letter_", string.Empty));
			else AddBlink(shadowLetter.transform);
			Finish();
		}

		private void AddBlink(Transform transform, string name)
		{
			if (transform.name == name)
				transform.gameObject.AddComponent<Shadow_Blink>();
			foreach (Transform child in transform)
				AddBlink(child, name);
		}

		private void AddBlink(Transform transform)
		{
			transform.gameObject.AddComponent<HighlightingDetail>();
		}
	}
}
