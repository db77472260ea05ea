/*
 * Stores the part of a name before its first '_' or '('. A non-empty name variable overrides the
 * game object's own name.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("BOXES")]
	public class GetNameStart : FsmStateAction
	{

		public FsmGameObject gameObject;

		public FsmString name;

		public FsmString storeValue;


		public override void OnEnter()
		{
			string _name = string.Empty;
			if (gameObject.Value != null) {
				_name = gameObject.Value.name;
			}
			if (!String.IsNullOrEmpty(name.Value)) {
				_name = name.Value;
			}

			// Stays 0 when no separator occurs, so "Box" yields an empty string while "Box_3"
			// yields "Box".
			int separatorIndex = 0;
			for (int i = 0; i < _name.Length; i++) {
				if (_name[i] == '_' || _name[i] == '(' ) {
					separatorIndex = i;
					// Jumping i to the end stops the loop at the first separator.
					i = _name.Length;
				}
			}
			_name = _name.Substring(0, separatorIndex);
			storeValue.Value = _name;
			Finish();
		}
	}
}
