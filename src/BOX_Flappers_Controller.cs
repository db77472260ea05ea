/*
 * Keeps a row of up to three card boxes under this object in step with the letter box nearest the
 * world origin in BoxesParent. When that letter or the app language changes, Update calls
 * RemoveFlappers, which hands each box its destroy speed and starts its removal. Once no children
 * remain, AddFlappers builds new boxes and starts StartedMove. StartedMove runs the shared
 * currentDelta down to zero and pushes it into every box each frame, then sets moveIsEnabled so
 * Update keeps pushing it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BOX_Flappers_Controller : MonoBehaviour
{
	public GameObject Box;
	public GameObject FlapperParent;
	private List<BOX_Flapper_Control> CurrentLetterFlappers;
	public GameObject ScrollController;
	public float currentDelta;
	public GameObject BoxesParent;
	public float startedMoveSpd;
	public float destroyMoveSpd;
	/// <summary>
	/// Holds the letter name plus the language code of the current row, set at the end of
	/// AddFlappers, so Update can spot a change.
	/// </summary>
	private string letter;
	public bool moveIsEnabled;
	private bool inited;
	private string CardsPath = "Cards/Prefabs/"; 
	public AnimationCurve movingCurve;
	private Alphabets _Alp;
	
	void Awake()
	{
		_Alp = Alphabets.instance;
		StartCoroutine(	Init());
	}
	
	void Update()
	{
		// Appends the language code in the same way letter is built; e.g. letter "A" in "en" gives
		// "Aen", so a language switch alone also rebuilds the row.
		if(GetLetter() + GlobalSingletonBehaviour<AppState>.instance.currentLangStr != letter && inited)
		{
			RemoveFlappers();
		}

		// Rebuilds only after every old box has left the hierarchy, and not while no letter is
		// found ("wait").
		if(transform.childCount == 0 && inited && GetLetter() != "wait")
		{
			AddFlappers();
		}

		if(moveIsEnabled)
		{
			UpdateFlappers();

		}
	}

	IEnumerator Init()
	{
		// Waits 0.1 s before placing and filling the row; inited stays false until then, so Update
		// neither removes nor adds boxes.
		yield return new WaitForSeconds(0.1f);
		
		// Places the row 30 units below the top edge of the main orthographic camera's view, at z
		// = 1.
		Vector3 pos = Camera.main.transform.position + Vector3.up * (Camera.main.orthographicSize-30);
		pos.z = 1;
		transform.position = pos;
		
		AddFlappers();
		inited = true;
	}

	IEnumerator StartedMove()
	{
		// Stops Update's pushes while this loop drives currentDelta; e.g. with delta 3 and
		// startedMoveSpd 6 the loop lasts about half a second.
		moveIsEnabled = false;
		do
		{
			currentDelta -= Time.deltaTime*startedMoveSpd;
			if(currentDelta < 0)	currentDelta = 0;
			UpdateFlappers();
			yield return new WaitForEndOfFrame();
		}while(currentDelta > 0);
		moveIsEnabled = true;
	}

	void RemoveFlappers()
	{
		foreach (var Flapper in CurrentLetterFlappers)
		{
			Flapper.destoySpd = destroyMoveSpd;
			Flapper.ToDestroy();
		}
		CurrentLetterFlappers.Clear();
	}

	void AddFlappers()
	{
		letter = GetLetter();
		List<int> perses = _Alp.getPerses(_Alp.getNum(letter));
		// Keeps only the first three character indices, so a row never holds more than three
		// boxes.
		while(perses.Count > 3)
			perses.RemoveAt(3);
		List<string> persesName = new List<string>();
		foreach(int i in perses)
			persesName.Add(_Alp.Perses[i]);

		CurrentLetterFlappers = new List<BOX_Flapper_Control>();
		// The starting delta equals the box count (0 to 3), which StartedMove then runs down to
		// zero.
		currentDelta = persesName.Count <= 3 ? persesName.Count: 3;
		for (int x = 0; x < persesName.Count; x++)
		{
			Transform frame = Instantiate(FlapperParent.transform.GetChild(Random.Range(0, FlapperParent.transform.childCount)).gameObject).transform;
			Transform box = Instantiate(Box).transform;
			Transform card = Instantiate(Resources.Load<GameObject>(CardsPath + persesName[x])).transform;
			
			// Reads the prefab's own position and scale before reparenting, then reapplies them as
			// local values so the card keeps its authored placement inside the frame.
			Vector3 lPos = card.position;
			Vector3 lScale = card.localScale;
			card.parent = frame;
			card.localScale = lScale;
			card.localPosition = lPos;
			frame.parent = box;
			frame.localPosition = Vector3.down*80;
			card.rotation = frame.rotation;
			frame.rotation = box.rotation;
			
			frame.localScale = Vector3.one;


			box.parent = transform;
			box.localScale = Vector3.one;

			BOX_Flapper_Control curFlapper = box.gameObject.GetComponent<BOX_Flapper_Control>();
			curFlapper.index = x;
			// Gives each box the row size: 1 maps to One, 2 to Two, anything else to Three.
			curFlapper.pc = persesName.Count == 1 ? BOX_Flapper_Control.PersCount.One : persesName.Count == 2 ? BOX_Flapper_Control.PersCount.Two : BOX_Flapper_Control.PersCount.Three;
			curFlapper.delta = currentDelta;
			CurrentLetterFlappers.Add(curFlapper);
		}
		StartCoroutine(StartedMove());
		letter += GlobalSingletonBehaviour<AppState>.instance.currentLangStr;
	}

	void UpdateFlappers()
	{
		foreach (var Flapper in CurrentLetterFlappers)
		{
			Flapper.delta = currentDelta;
			Flapper.UpdateAnimTime();
		}
	}

	/// <summary>
	/// Returns the name of the first child of the Letter_Control object under the nearest box's
	/// first child. Nearness is x-y distance from the origin, and only boxes within 9999 units
	/// count. Returns "wait" when no Letter_Control is found.
	/// </summary>
	public string GetLetter()
	{
		float minDist = 9999.0f;
		Transform lClosestBox = null;
		foreach (Transform lBox in BoxesParent.transform)
		{
			float lDist = ((Vector2)lBox.position).magnitude;
			if (lDist < minDist)
			{
				lClosestBox = lBox;
				minDist = lDist;
			}
		}

		GameObject hiddenLetter = MgUnityExtension.FindChild(lClosestBox.GetChild(0).gameObject,"Letter_Control");

		
		if(hiddenLetter != null) 
		{
			lClosestBox = hiddenLetter.transform.GetChild(0);
		}
		else
		{
			return "wait";
		}
		return lClosestBox.transform.name;
	}
}
