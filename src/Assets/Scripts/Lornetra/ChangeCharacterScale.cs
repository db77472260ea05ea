using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	/// <summary>
	/// The scale a hide-and-seek character's prefab is given: the characters whose art faces left
	/// are mirrored (negative x, as in SetNeededParams), so that every character faces right.
	/// </summary>
	public static class ChangeCharacterScale
	{
		private static readonly HashSet<string> _facingLeft = new HashSet<string>
		{
			"DINOZAVR", "NOSOROG", "OVECHKA", "PAROVOZ", "SVINKA", "AIRPLANE", "BIRD", "IRON", "XYLOPHONE", "IGUANA"
		};

		public static Vector3 SetNeededScale(string characterName)
		{
			return _facingLeft.Contains(characterName) ? new Vector3(-1f, 1f, 1f) : Vector3.one;
		}
	}
}
