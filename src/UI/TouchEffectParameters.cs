using System;

/// <summary>
/// A button's press: it shrinks to scale and springs back over time seconds before its action
/// runs; a time of 0 runs the action at once.
/// </summary>
[Serializable]
public class TouchEffectParameters
{
	public float scale = 0.9f;
	public float time = 0.1f;
}
