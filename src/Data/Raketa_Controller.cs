using System.Collections;
using AlvevanLA.Easing;
using UnityEngine;

/// <summary>
/// A firework rocket: after WaitTime it flies to PosTo, turning to ScaleTo on the way, then plays
/// its burst animation (its Animation's clip, if any) and is removed.
/// </summary>
public class Raketa_Controller : MonoBehaviour
{
	public Vector3 PosTo;
	public float WaitTime;
	public Vector3 ScaleTo = Vector3.one;
	public float FlyTime = 1f;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(WaitTime);
		var ease = Easing.GetEasingFunction(EaseType.easeOutQuad);
		var fromPos = transform.position;
		var fromScale = transform.localScale;
		for (var t = 0f; t < FlyTime; t += Time.deltaTime)
		{
			var k = ease(0f, 1f, t / FlyTime);
			transform.position = Vector3.Lerp(fromPos, PosTo, k);
			transform.localScale = Vector3.Lerp(fromScale, ScaleTo, k);
			yield return null;
		}
		transform.position = PosTo;
		transform.localScale = ScaleTo;
		var burst = GetComponent<Animation>();
		if (burst != null && burst.Play())
			while (burst.isPlaying)
				yield return null;
		Destroy(gameObject);
	}
}
