using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Beldero;

/// <summary>
/// Keeps a row of letter characters going in a loop, one letter in each container. Start fills the
/// containers with letters 1 to Count. Whenever the first container's local x reaches -1000 or
/// less, its letter is destroyed and the container moves to the end of the list. It then gets the
/// letter after the one in the previous last container. Letter names are the link between steps,
/// because getNum reads them back.
/// </summary>
public class InAppCharactersLoop : MonoBehaviour
{
	public List<GameObject> containers;
	const string letterRunningAnim = "LETTER_BEG_R";
	const string letterJumpingAnim = "LETTER_SKOK";

	void Start ()
	{
		InstantiateFirstLetters();
	}
	void Update()
	{
		CheckIsOutside();
	}
	void InstantiateFirstLetters()
	{
		for(int i = 1; i <= containers.Count; i++)
		{
			InstantiateNewLetter(i, containers[i - 1].transform);
		}
	}

	void CheckIsOutside()
	{
		var firstContainer = containers[0];
		if(firstContainer.transform.localPosition.x <= -1000f)
		{
			// The next number comes from the current last letter's name. After DestroyChild
			// rotates the list, LastOrDefault is the recycled container. If that container is
			// empty, there is no rotation and the new letter goes into the current last container.
			var lastName = containers.LastOrDefault().transform.GetChild(0).name;
			var number = Alphabets.instance.getNum(lastName);
			DestroyChild(firstContainer);
			InstantiateNewLetter(number + 1, containers.LastOrDefault().transform);
		}
	}
	void DestroyChild(GameObject currentGo)
	{
		// Destroy takes effect at the end of the frame, so the old child is still counted until
		// then.
		if(currentGo.transform.childCount == 0)
			return;
		var child = currentGo.transform.GetChild(0).gameObject;
		Destroy(child);
		containers.Add(currentGo);
		containers.RemoveAt(0);
	}
	GameObject InstantiateNewLetter(int index, Transform parent)
	{
		// Wraps past the end of the alphabet; with 26 letters, index 27 becomes 1.
		if(index == Alphabets.instance.AlphabetLength + 1)
		{
			index -= Alphabets.instance.AlphabetLength;
		}
		
		string tempName = Alphabets.instance.getLetter(index);
		GameObject tempGo = ((GameObject)Resources.Load("PREFABS/LettersCharacters/" + tempName));
		tempGo = Instantiate(tempGo.transform.GetChild(0).gameObject
		                                , Vector3.zero
		                                , Quaternion.identity);
		tempGo.GetComponent<PlayMakerFSM>().enabled = false;
		// The name must equal the plain letter name, because CheckIsOutside passes it to getNum.
		tempGo.name = tempName;
		if(parent != null)
		{
			tempGo.transform.SetParent(parent);
			tempGo.transform.localScale = new Vector3(1f, 1f, 0.1f);
			tempGo.transform.localPosition = Vector3.zero;
		}

		var bodyControl = tempGo.FindChild("BODY_CONTROL").transform.GetChild(0).gameObject;
		var teloControl = bodyControl.FindChild("TELO_CONTROL").transform.GetChild(0).gameObject;

		var letterContur = bodyControl.FindChild("LETTER_CONTOUR");
		Destroy(letterContur);

		var letter = teloControl.FindChild("LETTER");
		letter.GetComponent<PlayMakerFSM>().enabled = false;
		letter.SetActive(true);

		tempGo.SetActive(true);
		TurnOnAnimation(tempGo);

		SetLayerRecursively(tempGo, 8);

		return tempGo;

	}
	void SetLayerRecursively(GameObject obj, int newLayer)
	{
		obj.layer = newLayer;
		foreach(Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

	void TurnOnAnimation(GameObject currentLetter)
	{
		// About 30% of letters get the jumping animation; the rest get the running animation.
		string animName = Random.value < 0.3f ? letterJumpingAnim : letterRunningAnim;
		Beldero.Utils.Anim.PlayWithSound(currentLetter, animName);
	}
	
}
