// Stand-in for NGUI's UISlider: a progress bar whose value the user (or code) sets.
public class UISlider : UIProgressBar
{
}
