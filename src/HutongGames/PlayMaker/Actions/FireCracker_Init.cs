/*
 * PlayMaker action that launches 5 to 7 copies of one randomly chosen rocket prefab from the
 * owner's position and then finishes at once. The first target is a centre point above the camera;
 * the rest sit on a ring around it. Launches are staggered.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Boxes")]
	public class FireCracker_Init : FsmStateAction
	{
		public FsmOwnerDefault owner;
		public FsmGameObject FireCracker;
		public FsmGameObject Salute;


		public override void OnEnter()
		{
			var ownerTransform = Fsm.GetOwnerDefaultTarget(owner).transform;

			var prefab = UnityEngine.Random.value > 0.5f ? FireCracker.Value : Salute.Value;
			
			// The integer Range excludes its maximum, so this gives 5, 6 or 7.
			var rocketCount = UnityEngine.Random.Range(5, 8);
			var posList = new List<Vector3>();
			
			// The centre sits a third of the orthographic size above the camera and 1000 units
			// forward; the ring radius is half the orthographic size.
			posList.Add(Camera.main.transform.position + Vector3.up * Camera.main.orthographicSize / 3 + Vector3.forward * 1000);
			var radius = Camera.main.orthographicSize / 2;

			var angle = UnityEngine.Random.Range(0, 360f);
			// Targets are spread by steps of rotTimes/rocketCount of a full turn, making a star pattern
			// when the step count and rocketCount share no factor. The first target is the centre point
			// itself.
			var rotTimes = UnityEngine.Random.Range(1, rocketCount);
			// For example, 5 rockets and rotTimes 2 step the angle by 144°. The four ring points
			// land at 0°, 144°, 288° and 72° past the start, leaving one of the five slots empty.
			for (int t = 1; t < rocketCount; t++)
			{
				posList.Add(posList[0] + (Vector3)RotateV2(Vector2.up, angle) * radius);
				angle += 360f * rotTimes / rocketCount;
			}

			for (int i = 0; i < rocketCount; i++)
			{
				var rocket = UnityEngine.Object.Instantiate(prefab).transform;
				rocket.position = ownerTransform.position + Vector3.forward * 1000;
				rocket.localScale = ownerTransform.localScale / 2;

				var rocketController = rocket.GetComponent<Raketa_Controller>();
				rocketController.PosTo = posList[i];
				// Wait grows by 0.1 s per rocket, so the centre rocket leaves first, after 1 s.
				rocketController.WaitTime = 1f + i * 0.1f;
				rocketController.ScaleTo = Vector3.one * 0.8f;
			}

			Finish();
		}

		/// <summary>
		/// Standard rotation by degrees, counter-clockwise for positive angles: up rotated by 90
		/// gives (-1, 0).
		/// </summary>
		public static Vector2 RotateV2(Vector2 p, float angle)
		{
			var sin = Mathf.Sin(angle * Mathf.PI / 180);
			var cos = Mathf.Cos(angle * Mathf.PI / 180);

			return new Vector2(
				p.x * cos - p.y * sin,
				p.x * sin + p.y * cos);
		}
	}
}
