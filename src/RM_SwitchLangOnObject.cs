/*
 * Shows only the child whose name matches the current language and hides its siblings. The
 * language comes from a global PlayMaker string or from AppState, depending on
 * isTakeFromAppLangVariable. The choice runs on each OnEnable and again in Start, after which the
 * component removes itself unless dontDestroy is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class RM_SwitchLangOnObject : MonoBehaviour 
{
	private GameObject needLangObj;

	public bool isTakeFromAppLangVariable;
	public bool dontDestroy;

	GameObject FindChild(GameObject parent, string childName )
	{
		// Only direct children are checked, comparing names case-insensitively; null when none
		// match.
		for (int i = 0; i < parent.transform.childCount; i++) 
		{
			if (parent.transform.GetChild(i).name.ToLower() == childName.ToLower())
				return parent.transform.GetChild(i).gameObject;
		}
		return null;
	}



	void Start () 
	{
		if (isTakeFromAppLangVariable)
		{
			needLangObj = FindChild(gameObject, FsmVariables.GlobalVariables.GetFsmString("FunnyFoods/AppLangForTextOnly").Value);
		}
		else
		{
			needLangObj = FindChild(gameObject,GlobalSingletonBehaviour<AppState>.instance.currentLangStr);
		}

		// With no matching child nothing is hidden, so every child keeps its current active state.
		if (needLangObj!=null)
		{
			for (int i = 0; i < transform.childCount; i++) 
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
			
			needLangObj.SetActive(true);
		}

        if (!dontDestroy)
        {
            RM_SwitchLangOnObject obj = transform.GetComponent<RM_SwitchLangOnObject>();
            Destroy(obj);
        }
	}

	void OnEnable()
	{
		if (isTakeFromAppLangVariable)
		{
			needLangObj = FindChild(gameObject, FsmVariables.GlobalVariables.GetFsmString("FunnyFoods/AppLangForTextOnly").Value);
		}
		else
		{
			needLangObj = FindChild(gameObject,GlobalSingletonBehaviour<AppState>.instance.currentLangStr);
		}
		
		if (needLangObj!=null)
		{
			for (int i = 0; i < transform.childCount; i++) 
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
			
			needLangObj.SetActive(true);
		}
	}
}
