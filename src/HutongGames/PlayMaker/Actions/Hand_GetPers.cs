/*
 * Copies a piece of a figure into the hand object and records where that piece starts and where it
 * should go. GetObj picks the piece by mode. Mode 0 takes the whole object. Mode 1 takes a random
 * child. Any other value takes the whole object, flattened. Every clone goes through
 * ActionsWithGo, which pushes it 100 local units forward and disables its FSM and box collider.
 * OnEnter sends finishEvent when GetObj succeeds and restartEvent when it fails, which happens
 * only in mode 1 with no children.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Hand")]
	public class Hand_GetPers : FsmStateAction
	{

		public FsmOwnerDefault hand;

		public FsmGameObject parentPicaboo;

		public FsmGameObject parentSiluette;

		public FsmInt typeLetterDetalPers012 = 0;

		public FsmVector3 storePosFrom;

		public FsmVector3 storePosTo;

		public FsmGameObject storeShadow;

		public FsmGameObject originalObject;

		public FsmString neededName;

		public FsmEvent finishEvent;

		public FsmEvent restartEvent;

		private GameObject handGO;



		public override void OnEnter()
		{
			// Prefers the parent's name; falls back to the object's own name when it has no
			// parent.
			neededName.Value = parentPicaboo.Value.transform.parent == null ? parentPicaboo.Value.name : parentPicaboo.Value.transform.parent.name;

			handGO = Fsm.GetOwnerDefaultTarget(hand);
			if (GetObj()) {
				Fsm.Event(finishEvent);
				Finish();
			} else
			{
				Fsm.Event(restartEvent);
				Finish();
			}
		}

		public bool GetObj ()
		{
			if (typeLetterDetalPers012.Value == 0)
			{

				originalObject.Value = parentPicaboo.Value;
				GameObject parentClone = GameObject.Instantiate(parentPicaboo.Value);
				// Setting local scale to the original's lossy scale keeps its world size only
				// while the hand is unscaled.
				parentClone.transform.localScale = parentPicaboo.Value.transform.lossyScale;
				Vector3 sketchScale = parentClone.transform.localScale;
				parentClone.transform.parent = handGO.transform;

				ActionsWithGo(parentClone);

				storePosFrom.Value = parentPicaboo.Value.transform.position;
				// Drops the first seven characters of the parent's name, so a parent named
				// "Letter_A" targets the silhouette child "Shadow_A"; a parent name shorter than
				// seven characters throws.
				storePosTo.Value = parentSiluette.Value.FindChild("Shadow_" + parentPicaboo.Value.transform.parent.name.Substring(7)).transform.position;
				return true;
			}
			else if (typeLetterDetalPers012.Value == 1)
			{
				if (parentPicaboo.Value.transform.childCount > 0)
				{
					GameObject detal = parentPicaboo.Value.transform.GetChild(Random.Range(0, parentPicaboo.Value.transform.childCount)).gameObject;
					GameObject detalClone = GameObject.Instantiate(detal);
					detalClone.transform.localScale = detal.transform.lossyScale;
					detalClone.transform.parent = handGO.transform;
					detalClone.transform.rotation = detal.transform.rotation;
					ActionsWithGo(detalClone);


					Bounds forCenterPos = detal.GetComponent<Renderer>().bounds;
					// Offset from the piece's pivot to the centre of its rendered bounds. The
					// start position uses the visual centre, and the clone is moved back by the
					// same offset so its centre, not its pivot, sits near the hand's anchor point.
					Vector3 deltaForCenterPos = forCenterPos.center - detal.transform.position;
					storePosFrom.Value = detal.transform.position + deltaForCenterPos;
					detalClone.transform.position -= deltaForCenterPos;

					GameObject shadowDetalGO = parentSiluette.Value.FindChild(detal.name);
					MeshRenderer meshRenderer = shadowDetalGO.GetComponent<MeshRenderer>();
					// The target is the bounds centre of the same-named silhouette child, taken
					// from a MeshRenderer or otherwise from a SkinnedMeshRenderer.
					if (meshRenderer)
					{
						Bounds shadowBounds = meshRenderer.bounds;
						
						storePosTo.Value = shadowBounds.center;
					}
					else
					{
						SkinnedMeshRenderer skinnedRenderer = shadowDetalGO.GetComponent<SkinnedMeshRenderer>();
						Bounds shadowBounds = skinnedRenderer.bounds;
						storePosTo.Value = shadowBounds.center;
					}
					storeShadow.Value = parentSiluette.Value.FindChild(detal.name);
					return true;

				}
				else
				{
					return false;
				}
			}
			else
			{
				GameObject parentClone = GameObject.Instantiate(parentPicaboo.Value);
				parentClone.transform.parent = handGO.transform;

				Vector3 new_localScale = parentPicaboo.Value.transform.parent.localScale;
				Vector3 hand_localScale = handGO.transform.localScale;
				// x and y are divided by the hand's scale so the clone keeps the parent's size
				// under the hand; for example, a parent scale of (2,2) in a hand of (0.5,0.5)
				// gives (4,4). z is replaced just below.
				parentClone.transform.localScale = new Vector3(new_localScale.x / hand_localScale.x, 
				                                               new_localScale.y / hand_localScale.y,
				                                               new_localScale.z);
				parentClone.transform.rotation = parentPicaboo.Value.transform.rotation;
				// A negative x scale mirrors the clone, so the z rotation is negated to mirror its
				// tilt as well.
				if (parentClone.transform.localScale.x < 0) {
					Vector3 newRotation = parentClone.transform.rotation.eulerAngles;
					newRotation.z = -newRotation.z;
					parentClone.transform.rotation = Quaternion.Euler(newRotation);
				}

				Vector3 new_localScale_2 = parentClone.transform.localScale;
				// Flattens the clone's depth to 0.03 whatever the original z scale was.
				new_localScale_2.z = 0.03f;
				parentClone.transform.localScale = new_localScale_2;
				ActionsWithGo(parentClone);

				storePosFrom.Value = parentPicaboo.Value.transform.position;
				// The target is the first child of the object held in the original's FSM variable
				// "storeShadow".
				storeShadow.Value = parentPicaboo.Value.GetComponent<PlayMakerFSM>().FsmVariables.FindFsmGameObject("storeShadow").Value.transform.GetChild(0).
					gameObject;
				storePosTo.Value = storeShadow.Value.transform.position;


				return true;
			}
		}

		private void ActionsWithGo (GameObject go)
		{
			// Used for every clone: it is placed 100 units forward of the hand, and its FSM and
			// box collider are disabled; a clone without either component throws here.
			go.transform.localPosition = Vector3.forward * 100f;
			go.GetComponent<PlayMakerFSM> ().enabled = false;
			go.GetComponent<BoxCollider> ().enabled = false;
		}

	}
}
