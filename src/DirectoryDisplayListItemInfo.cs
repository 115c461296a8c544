using UnityEngine;

/// <summary>
/// One row of the NGUI file browser's list (a file, folder or drive); it reports clicks on it, by index, to its listener.
/// </summary>
public class DirectoryDisplayListItemInfo : MonoBehaviour
{
    public UILabel label;
    public int index;
    public UISprite iconSprite;
    public GameObject doubleClickEventListener;

    void OnClick()
    {
        if (doubleClickEventListener != null)
        {
            doubleClickEventListener.SendMessage("onDirectoryListingItemClick", index);
        }
    }

    void OnDoubleClick()
    {
        if (doubleClickEventListener != null)
        {
            doubleClickEventListener.SendMessage("onDirectoryListingItemDoubleClick", index);
        }
    }
}
