/*
 * Holds a loader's URL map and timing settings on the GameObject until the loader's Start copies
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DLCParams : MonoBehaviour
{
	public Dictionary<string, string> loaderParams = new Dictionary<string, string>();
	public float waitAfterWWWerror = 5.0f;
	public int maxRetryLoadCount = 5;
	public float waitBetweenRequest = 0.0f;
	public float waitBeforeComplete = 0.0f;
	public float waitAfterComplete = 0.0f;
}
