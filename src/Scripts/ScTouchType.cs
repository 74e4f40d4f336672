namespace Assets.Scripts
{
	/// <summary>
	/// Touch gestures the touch controller reports; HorizontalSwipe is another name for
	/// OnSwipeHorizontal.
	/// </summary>
	public enum ScTouchType
	{
		SingleTouch,
		LongTouch,
		OnStartTap,
		OnTapEnd,
		OnSwipeHorizontal,
		OnSwipeVertical,
		HorizontalSwipe = OnSwipeHorizontal
	}
}
