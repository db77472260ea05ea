/*
 * Sorts the character's part objects into one container per spelling group, not counting a hyphen
 * or a space, so that parts can be handed out group by group. Each part gets the detal FSM
 * template and a BoxCollider if it has none. The parts are ordered by size, largest first, and
 * split into consecutive runs, with the largest always in the first group and the smallest in the
 * last.
 */
using System.Linq;
using UnityEngine;
 
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Boxes")]
	public class BOX_DetaliPickByLetter : FsmStateAction
	{
		
		public FsmGameObject partsParent;
		public FsmInt LetterNum;
		public FsmInt PersKey;
		public FsmTemplate detal;
		private int count;
		private Alphabets _Alp;
		public override void OnEnter()
		{
			var parent = partsParent.Value.transform;
			_Alp = Alphabets.instance;
			var persNumber = _Alp.getPerses(LetterNum.Value)[PersKey.Value-1];
			var spell = _Alp.OneCharMode ? _Alp.getSpell(persNumber) : _Alp.getSyllablesSpell(persNumber);
			var debug = string.Empty;
			foreach(var s in spell)
			{
				debug += s + "_";
			}
			Debug.Log(debug);
			var groupCount = spell.Count;
			if(spell.Contains("-")) groupCount--;
			if(spell.Contains(" ")) groupCount--;
			var partCount = parent.childCount;
			var toSort = new GameObject[partCount];
			for (var i = 0; i < toSort.Length;i++)
			{
				toSort[i] = parent.GetChild(i).gameObject;
				var fsm = toSort[i].GetComponent<PlayMakerFSM>();
				fsm.SetFsmTemplate(detal); 
				if (toSort[i].GetComponent<BoxCollider>() == null)
					toSort[i].AddComponent<BoxCollider>();
			}
			// Bubble sort by the magnitude of each renderer's bounds size, in descending order.
			for (var i = 0; i < partCount; i++)
				for (var j = 1; j < partCount - i; j++)
					if (toSort[j - 1].GetComponent<Renderer>().bounds.size.magnitude < toSort[j].GetComponent<Renderer>().bounds.size.magnitude)
					{
						var tmp = toSort[j - 1];
						toSort[j - 1] = toSort[j];
						toSort[j] = tmp;
					}
			var partsContainer = new Transform[groupCount];
			for (var i = 0; i < groupCount; i++)
			{
				partsContainer[i] = new GameObject().transform;
				partsContainer[i].name = i.ToString();
				partsContainer[i].parent = parent;
			}
			// Example: 7 parts and 3 groups give a step of 2, and boundaries 3, 5 and 7 - 1 = 6
			// send parts 0–2 to group 0, 3–4 to group 1 and 5–6 to group 2. The added 0.01 keeps
			// values such as 1.9999 from truncating down.
			var sdvigValue = (float)(partCount - 1) / groupCount;
			toSort[0].transform.parent = partsContainer[0];
			var oldToInstatiateInd = 1;
			for (var i = 0; i < groupCount; i++)
			{
				var toInstantiateInd = (int)(sdvigValue * (i + 1) + 0.01f) + 1;
				if (i == (groupCount - 1))
					toInstantiateInd--;
				if (toInstantiateInd != oldToInstatiateInd)
				{
					for (var k = oldToInstatiateInd; k < toInstantiateInd; k++)
						toSort[k].transform.parent = partsContainer[i];
				}
				oldToInstatiateInd = toInstantiateInd;
			}
			toSort[partCount - 1].transform.parent = partsContainer[groupCount - 1];

			Finish();
		}
	} 
}
