using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Multitouch input: each finger (or the mouse, where there are no touches) that goes down on a
/// collider sends its object OnMouseDownMT, and lifting it over the same collider sends
/// OnMouseUpAsButtonMT, so several objects can be tapped at once. The static pointer members
/// follow the first finger.
/// </summary>
public class InputMT : MonoBehaviourSingleton<InputMT>
{
	const int MouseId = -1;

	readonly Dictionary<int, GameObject> _pressed = new Dictionary<int, GameObject>();

	public static Vector3 mousePosition
	{
		get { return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition; }
	}

	public static bool GetMouseButton(int button)
	{
		if (Input.touchCount == 0)
			return Input.GetMouseButton(button);
		var phase = Input.GetTouch(0).phase;
		return button == 0 && phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
	}

	public static bool GetMouseButtonUp(int button)
	{
		if (Input.touchCount == 0)
			return Input.GetMouseButtonUp(button);
		var phase = Input.GetTouch(0).phase;
		return button == 0 && (phase == TouchPhase.Ended || phase == TouchPhase.Canceled);
	}

	void Update()
	{
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				var touch = Input.GetTouch(i);
				Dispatch(touch.fingerId, touch.phase, touch.position);
			}
		}
		else if (Input.GetMouseButtonDown(0))
			Dispatch(MouseId, TouchPhase.Began, Input.mousePosition);
		else if (Input.GetMouseButtonUp(0))
			Dispatch(MouseId, TouchPhase.Ended, Input.mousePosition);
	}

	void Dispatch(int pointerId, TouchPhase phase, Vector3 position)
	{
		if (phase == TouchPhase.Began)
		{
			var target = ObjectAt(position);
			if (target == null)
				return;
			_pressed[pointerId] = target;
			target.SendMessage("OnMouseDownMT", SendMessageOptions.DontRequireReceiver);
		}
		else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
		{
			GameObject target;
			if (!_pressed.TryGetValue(pointerId, out target))
				return;
			_pressed.Remove(pointerId);
			// A cancelled touch, or one lifted off the object, is no tap.
			if (target != null && phase == TouchPhase.Ended && ObjectAt(position) == target)
				target.SendMessage("OnMouseUpAsButtonMT", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The object whose collider is nearest under a screen point, through the main camera.
	/// </summary>
	static GameObject ObjectAt(Vector3 position)
	{
		var camera = Camera.main;
		RaycastHit hit;
		if (camera == null || !Physics.Raycast(camera.ScreenPointToRay(position), out hit))
			return null;
		return hit.collider.gameObject;
	}
}
