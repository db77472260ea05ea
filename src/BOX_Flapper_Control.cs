/*
 * Scrubs a flapper animation by hand instead of playing it. The position 1 + index + delta is
 * mapped through a keyframe table chosen by pc and then sampled. A touch stores index+1 in the
 * global Pers_Num and sends a choose event to the BOXI FSM. ToDestroy lowers delta each frame
 * until the position reaches zero, then destroys the object.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker;
using FullInspector;
public class BOX_Flapper_Control : ButtonWidget
{
	public int index;
	public float delta;
	public float destoySpd;
	public PersCount pc;
	
	private Animation anim;
	private AnimationState state;
	/// <summary>
	/// Animation times for positions 0, 1, 2 and so on, falling from 1 to 0; each table has the
	/// person count plus two entries.
	/// </summary>
	private float[] OnePersFrames = new float[]{1, 0.5f, 0};
	private float[] TwoPersFrames = new float[]{1, 0.617f, 0.383f, 0};
	private float[] ThreePersFrames = new float[]{1, 0.667f, 0.5f, 0.333f, 0};
	private string animName = "Flapper";
	
	private float length;
	
	public float debugAnimTime;
	public enum PersCount{One, Two, Three}
	
	
	protected override void	DoAwake (){
		anim = gameObject.GetComponent<Animation>();
		state = anim[animName];
		length = state.length;
		// Near-zero speed keeps the clip from advancing; setAnimTime sets the pose directly.
		state.speed = 0.0001f;
	}
	
	public void UpdateAnimTime(){
		
		debugAnimTime = CountAnimTime ();
		setAnimTime (CountAnimTime ());
	}
	
	protected override void DoTouch(){
		
		FsmVariables.GlobalVariables.GetFsmInt("Pers_Num").Value =  index+1;
		GameObject.Find ("BOXI").GetComponent<PlayMakerFSM> ().SendEvent ("UI_CHOOSE_ACTIVE_PERS");
	}
	
	private float CountAnimTime(){
		float[] frames;
		switch(pc){		
			case PersCount.One:
				frames = OnePersFrames;
				break;
				
			case PersCount.Two:
				frames = TwoPersFrames;
				break;
			
			case PersCount.Three:
			default:
				frames = ThreePersFrames;
				break;
		}
		// For example, with pc Two, index 0 and delta 0.5, realPos is 1.5 and pos is 1, giving a
		// lerp of 0.617 and 0.383 at 0.5, which is 0.5. Positions outside the table clamp to its
		// ends.
		float realPos = 1 + index + delta;
		int pos = (int)realPos;
		if (realPos <= 0)
		{
			return frames[0];
		}
		if (realPos >= frames.Length - 1)
		{
			return frames[frames.Length - 1];
		}
		return Mathf.Lerp(frames[pos], frames[pos + 1], (realPos - pos));
	}
	
	private void setAnimTime(float time){
		// Wraps the time into the range 0 to length; a value exactly equal to length is kept.
		while(time < 0){
			time += length;
		}
		while(time > length){
			time -= length;
		}
		state.time = time;
		// Enabling the state, sampling and disabling it again applies the pose once without
		// letting the state run.
		state.enabled = true;
		anim.Sample();
		state.enabled = false;		
	}
	
	public void ToDestroy(){
		StartCoroutine (GoToDestroy ());
	}
	
	IEnumerator GoToDestroy(){

		// Stops once the position reaches zero, the point where CountAnimTime returns the table's
		// first entry.
		while(1+index+delta > 0){
			delta-=Time.deltaTime * destoySpd;
			UpdateAnimTime();
			yield return new WaitForEndOfFrame();
		} 
		Destroy(this.gameObject);

	}
	
}
