/*
 * Passes its inspector-assigned lock objects to the LockContentLogic singleton in Awake. The
 * singleton keeps only one array, so the last container to wake replaces earlier ones.
 */
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	public class LockObjectContainer : MonoBehaviour
	{
		public GameObject[] lockObjects;

		void Awake()
		{
			LockContentLogic.instance.InitializeLockObjects(lockObjects);
		}
	}
}
