/// <summary>
/// The project's scroll view: NGUI's UIScrollView under the name the lists use.
/// </summary>
public class CAScrollView : UIScrollView
{
}
