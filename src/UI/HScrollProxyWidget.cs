using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The carousel's horizontal scroll. This object's local x is the scroll position, which others
/// read back (the carousel actions' PosBobruisk, FlagsAnimController); it moves by whole items of
/// settings.itemWidth, a positive count moving it right, and follows a drag of the pointer.
/// </summary>
public class HScrollProxyWidget : MonoBehaviour
{
	[Serializable]
	public class Settings
	{
		public float itemWidth = 300f;
	}

	public Settings settings = new Settings();

	float? _pointerX;
	bool _dragged;

	/// <summary>
	/// While the pointer is held and moves, x follows its horizontal movement in world units; on
	/// release after a drag it eases to the nearest item boundary. A tap without movement moves
	/// nothing, and AppState.breakScroll holds the drag as it holds MoveItems.
	/// </summary>
	void Update()
	{
		if (InputMT.GetMouseButton(0))
		{
			var x = Camera.main.ScreenToWorldPoint(InputMT.mousePosition).x;
			if (_pointerX.HasValue && x != _pointerX.Value && !AppState.instance.breakScroll)
			{
				StopAllCoroutines();
				SetX(transform.localPosition.x + x - _pointerX.Value);
				_dragged = true;
			}
			_pointerX = x;
		}
		else if (_pointerX.HasValue)
		{
			_pointerX = null;
			if (_dragged)
				MoveItems(0, 0.3f);
			_dragged = false;
		}
	}

	/// <summary>
	/// Scrolls count items from the nearest item boundary over time seconds, easing in and out,
	/// and stops exactly on the boundary. Ignored while AppState.breakScroll holds the scroll.
	/// </summary>
	public void MoveItems(int count, float time)
	{
		if (AppState.instance.breakScroll)
			return;
		var width = settings.itemWidth;
		var target = (Mathf.Round(transform.localPosition.x / width) + count) * width;
		StopAllCoroutines();
		StartCoroutine(MoveTo(target, time));
	}

	IEnumerator MoveTo(float target, float time)
	{
		var start = transform.localPosition.x;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			SetX(Mathf.Lerp(start, target, Mathf.SmoothStep(0f, 1f, t / time)));
			yield return null;
		}
		SetX(target);
	}

	void SetX(float x)
	{
		var position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}
}
