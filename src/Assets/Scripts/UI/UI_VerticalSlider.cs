// The vertical twin of UI_HorizontalSlider: the thumb runs along local y between minPosition and maxPosition.
public class UI_VerticalSlider : UI_HorizontalSlider
{
		protected override int axis { get { return 1; } }
}
