/// <summary>
/// The different swipe directions.
/// </summary>
public enum Swipe {
	/// <summary>
	/// None is the default (0), so an unset Swipe reads as no swipe.
	/// </summary>
	None,
	Up,
	Down,
	Left,
	Right
}
