/*
 * Opens and closes a menu by playing animName, alternating direction on each touch, and ignores
 * touches while the object's Animation is still playing.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public class Menu_Settings_OpenButton : ButtonWidget
{
	[FullInspector.InspectorCategory("Action")]
	public string animName;
	bool open = false;

	/// <summary>
	/// The first call plays with 1 and the next with -1, alternating as open flips.
	/// </summary>
	private void OnChangeLangUI(CyreDorUILang lang)
	{
	    if(open)
	    {
			ScenarioUtils.PlayWithSound (gameObject, animName,-1);
	    }
	    else
	    {
			ScenarioUtils.PlayWithSound (gameObject, animName,1);
	    }
	    open = !open;
	}

	protected override void DoTouch()
	{
		OnChangeLangUI(CyreDorUILang.none);
	}

    protected override bool DoBreakTouch()
    {
		return gameObject.GetComponent<Animation>().isPlaying;
	}
}
