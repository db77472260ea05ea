/*
 * Button pinned near the top-right of the orthographic view that runs through the box sequence in
 * two taps. The first tap destroys the children of every nums object and starts boxEvent, which
 * sends "Kaboom" to each box's FSM. The second tap clears detaliPar, and gives every renderer of
 * the global BOX_Pers object an unlit shader and white colour. It then removes this component.
 */
using UnityEngine;
using System.Collections;
using FullInspector;
using HutongGames.PlayMaker;
public class BOX_CheatButton : ButtonWidget
{
	[InspectorCategory("Action")]
	public GameObject[] nums;
	[InspectorCategory("Action")]
	public GameObject detaliPar;
	[InspectorCategory("Action")]
	public GameObject boxesPar;
	[InspectorCategory("Action")]
	public GameObject pers;

	bool first = true;
	
	protected override void DoAwake (){
		Vector3 pos;
		pos = Camera.main.transform.position + Vector3.forward * 10;
		// Offsets come from the camera's half-height and half-width. For example, orthographic
		// size 384 and aspect 1.5 place the button 144 units up, 456 right and 10 units ahead of
		// the camera.
		pos += Vector3.up * (Camera.main.orthographicSize - 240f) + Vector3.right * (Camera.main.orthographicSize * Camera.main.aspect - 120f);
		transform.position = pos;
	}
	
	protected override void DoTouch ()
	{
		if(first){
			first = false;
			foreach (var par in nums)
			{
					foreach (Transform child in par.transform)
					{
						Destroy(child.gameObject);
					}
			}
			StartCoroutine(boxEvent());
			
		} else {
			foreach(Transform child in detaliPar.transform)
			{
				Destroy(child.gameObject);
			}
			pers = FsmVariables.GlobalVariables.GetFsmGameObject("BOX_Pers").Value;
			var renderers = pers.GetComponentsInChildren<Renderer>();
			foreach (var renderer in renderers) {
				renderer.material.shader = Shader.Find ("Unlit/AndroidTransparentCaltavel");
				renderer.material.color = Color.white;
			}
			
			Destroy (this);
		}
	}
	
	IEnumerator boxEvent(){

			for (int boxIndex = 0; boxIndex < boxesPar.transform.childCount; boxIndex++) {
				var par = boxesPar.transform.GetChild(boxIndex);
				// k counts up until Letter_Control_k is missing; with controls 1 to 3, k ends at 4
				// and four events are sent.
				int k = 1;
				while (par.gameObject.FindChild("Letter_Control_"+k) != null){
					k++;
				}
				for (int eventNum = 0; eventNum < k; eventNum++) {
					par.GetComponent<PlayMakerFSM>().SendEvent("Kaboom");
					// Each event waits for the end of the frame, so a box gets at most one event
					// per frame.
					yield return new WaitForEndOfFrame();	
				}
			}

	}
}
