/// <summary>
/// Possible is 0, so it is the default state.
/// </summary>
public enum TKGestureRecognizerState{
	/// The gesture recognizer has not yet recognized its gesture.
	Possible,
	/// The gesture recognizer has received touches that began its gesture.
	Began,
	/// The gesture recognizer recognized a failure of it's gesture or the gesture ended at the last touch end.
	FailedOrEnded,
	/// The gesture recognition is continuing (recognized gesture state is still on-going).
	RecognizedAndStillRecognizing,
	/// The gesture recognizer has received touches recognized as its gesture.
	Recognized	
}



/// <summary>
/// Down is 1&lt;&lt;4 (16), skipping 8. Vertical is 4|16 = 20 and All is 23. Test directions with
/// bitwise AND, not equality.
/// </summary>
[System.Flags]
public enum TKSwipeDirection
{
	/// <summary>
	/// The Left.
	/// </summary>
	Left = 1 << 0,
	/// <summary>
	/// The Right.
	/// </summary>
	Right = 1 << 1,
	/// <summary>
	/// The Up.
	/// </summary>
	Up = 1 << 2,
	/// <summary>
	/// The Down.
	/// </summary>
	Down = 1 << 4,
	/// <summary>
	/// The Horizontal.
	/// </summary>
	Horizontal = Left | Right,
	/// <summary>
	/// The Vertical.
	/// </summary>
	Vertical = Up | Down,
	/// <summary>
	/// The All.
	/// </summary>
	All = Horizontal | Vertical
}
