using UnityEngine;

/// <summary>
/// An eye's pupil that follows lookObject: it moves inside its orbit (the parent) toward the
/// object, at most radius from the orbit's centre, keeping its depth.
/// </summary>
public class Looker : MonoBehaviour
{
	public Transform lookObject;
	public float radius = 20f;

	private void Update()
	{
		if (lookObject == null)
			return;
		var parent = transform.parent;
		var target = parent != null ? parent.InverseTransformPoint(lookObject.position) : lookObject.position;
		var offset = Vector2.ClampMagnitude(new Vector2(target.x, target.y), radius);
		transform.localPosition = new Vector3(offset.x, offset.y, transform.localPosition.z);
	}
}
