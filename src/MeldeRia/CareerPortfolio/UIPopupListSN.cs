/// <summary>
/// NGUI's popup list that also tells the index of the selected item.
/// </summary>
public class UIPopupListSN : UIPopupList
{
    public static new UIPopupListSN current
    {
        get { return UIPopupList.current as UIPopupListSN; }
    }

    public int valueIndex
    {
        get { return items.IndexOf(value); }
    }
}
