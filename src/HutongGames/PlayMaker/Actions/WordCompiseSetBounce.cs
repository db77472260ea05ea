/*
 * PlayMaker action that rebuilds its owner's children as a row of letter or syllable pieces and
 * lays them out horizontally. OnEnter collects the matching descendants, moves them directly under
 * the owner, destroys the previous children and loads the spelling for the chosen word.
 * setXPosesForAllChild then measures each piece and writes xBound and xPos into the piece's own
 * FSM, plus a tilt angle in one-char mode. The row is centered on the owner and split apart around
 * a space when the spelling contains one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
  [ActionCategory("Monster_GameObject")]
  public class WordCompiseSetBounce : FsmStateAction
  {
	public FsmOwnerDefault owner;
		
	public FsmFloat interval;
	public FsmInt letterNum;
	public FsmInt persNum;
	private GameObject go;
	private bool oneCharMode;
		
	private Alphabets _Alp;

	private List<string> syllables;

	
	public override void OnEnter()
	{
	  _Alp = Alphabets.instance;
	  go = Fsm.GetOwnerDefaultTarget(owner);

	  var children = new List<GameObject>();
	  // Takes a snapshot of the owner's direct children before the found pieces are moved under
	  // it. Everything in this snapshot is destroyed further down.
	  foreach (Transform child in go.transform) children.Add(child.gameObject);

	  List<GameObject> objects = new List<GameObject>();
	  oneCharMode = _Alp.OneCharMode;

	  if (oneCharMode)
			{
				FindShadows(go.transform, "Letter_Control", ref objects);
			}
	  else
			{
				FindShadows(go.transform, "Marka", ref objects);
			}

	  // Outside one-char mode the gap variable is zeroed, so the pieces sit edge to edge.
	  if(!oneCharMode)
			interval.Value = 0;
			
	  for (int i = 0; i < objects.Count; ++i)
			{
				// In one-char mode the piece used is the first child of each Letter_Control match.
				// Markers named "-" are kept as they are.
				if (objects[i].name != "-" && oneCharMode)
					objects[i] = objects[i].transform.GetChild(0).gameObject;
        
				objects[i].transform.parent = go.transform;
			}
			
	  foreach (GameObject child in children)
			{
				child.transform.parent = null;
				UnityEngine.Object.Destroy(child);
			}

	  // persNum is 1-based and picks an entry from the list returned for letterNum.
	  int perseNum = _Alp.getPerses(letterNum.Value)[persNum.Value-1];
	  string persText = _Alp.Perses[perseNum];
	  if(oneCharMode)
			syllables = _Alp.getSpell(perseNum);
	  else
			syllables = _Alp.getSyllablesSpell(perseNum);
			
	  setXPosesForAllChild();
	  Finish();
	}

	public void setXPosesForAllChild()
	{
	  var childCount = go.transform.childCount;
	  GameObject[] children = new GameObject[childCount];
	  float[] sizes = new float[childCount];
	  float xScale = go.transform.GetChild(0).localScale.x;
	  // length ends up as the distance from the first piece's center to the last. It sums all
	  // gaps, the full widths of the inner pieces and half the widths of the two end pieces.
	  float length = interval.Value * (childCount - 1) * xScale;
	  float firstSize = 0, lastSize = 0;
	  for (int i = 0; i < childCount; ++i)
			{
				var child = go.transform.GetChild(i).gameObject;
				children[i] = child;
				var bounds = getBounds(child.transform);
				float size = bounds.size.x*1.15f;

				if (i == 0) firstSize = size;
				if (i == childCount-1) lastSize = size;
				children[i].GetComponent<PlayMakerFSM>().Fsm.GetFsmFloat("xBound").Value = size;
			
				if(i==0 || i==childCount-1)
					length += size / 2;
				else
					length += size;

				sizes[i] = size;
			}

	  float[] X = new float[childCount];

	  // The quarter-difference term centers the whole visual span. For sizes 2 and 4 with no gap,
	  // length is 3, X[0] = -1.5 - 0.5 = -2 and X[1] = 1, so the outer edges fall at -3 and 3.
	  X[0] = -length/2f + (firstSize - lastSize)/4f;

	  for (int i = 1; i < childCount; ++i)
			{
				X[i] = X[i - 1] + (sizes[i - 1] + sizes[i]) / 2 + interval.Value * xScale;
			}

	  if (syllables.Contains(" "))
			{
				// Uses the last space in the spelling. Pieces before that index move left, and the
				// rest move right, by 300 times the scale. This relies on spelling entries and
				// pieces sharing indices.
				int spaceInd = 0;
				for (int i = 0; i < syllables.Count; i++)
					if (syllables[i] == " ") spaceInd = i;
				for (int i = 0; i < spaceInd; i++)
					X[i] -= xScale * 300;
				for (int i = spaceInd; i < X.Length; i++)
					X[i] += xScale * 300;
			}
	  
	  for (int i = 0; i < childCount; ++i)
			{
				// Subtracts the offset between the rendered center and the pivot, so the visible
				// center lands on X rather than the pivot.
				X[i] -= (getBounds(children[i].transform).center.x - children[i].transform.position.x);
				children[i].GetComponent<PlayMakerFSM>().Fsm.GetFsmFloat("xPos").Value = X[i];
				if (oneCharMode)
					children[i].GetComponent<PlayMakerFSM>().Fsm.GetFsmFloat("angle").Value = UnityEngine.Random.Range(2.0f, 5.0f) * (i % 2 == 0 ? 1 : -1);
				else
				{
					var t = children[i].transform.childCount > 0 ? children[i].transform.GetChild(0) : children[i].transform;
					foreach (Transform child in t)
						UnityEngine.Object.Destroy(child.GetChild(0).GetComponent<PlayMakerFSM>());
				}
			}
	  // A lone piece is simply centered at 0.
	  if (childCount == 1)
			{
				children[0].GetComponent<PlayMakerFSM>().Fsm.GetFsmFloat("xPos").Value = 0;
			}
	}

	public void FindShadows(Transform t, string name, ref List<GameObject> list)
	{
	  // Searches depth-first, checking the transform itself first. Names that contain the pattern,
	  // or are exactly "-", are added, and their descendants are still searched.
	  if (t.name.Contains(name) || t.name == "-")
			list.Add(t.gameObject);
	  foreach (Transform child in t)
			FindShadows(child, name, ref list);
	}

	public static Bounds getBounds(Transform t)
	{
	  Renderer[] renderers = t.GetComponentsInChildren<Renderer>();

	  // Unlike GetBoundsSize, this seeds with the first renderer's box when that box is not all
	  // zero, so the pivot is not forced into the result. That first box is used even if its
	  // object is inactive.
	  Bounds bounds = renderers.Length > 0 && renderers[0].bounds!=new Bounds(Vector3.zero, Vector3.zero) ? renderers[0].bounds : new Bounds(t.position, Vector3.zero);
	  
	  if (renderers.Length < 1) return bounds;
	  
	  foreach (Renderer childRenderer in renderers)
			if (childRenderer.gameObject.activeInHierarchy)
				if (childRenderer.bounds.size!=Vector3.zero)
					bounds = add(bounds, childRenderer.bounds);

	  return bounds;
	}

	public static Bounds add(Bounds b1, Bounds b2)
	{
	  Vector3 bmin = new Vector3 (Mathf.Min (b1.min.x, b2.min.x), Mathf.Min (b1.min.y, b2.min.y), Mathf.Min (b1.min.z, b2.min.z));
	  Vector3 bmax = new Vector3 (Mathf.Max (b1.max.x, b2.max.x), Mathf.Max (b1.max.y, b2.max.y), Mathf.Max (b1.max.z, b2.max.z));
	  return new Bounds((bmax + bmin) / 2, bmax - bmin);
	}
  }
}
