/*
 * Controls one news entry in an expandable list. Collapsed, it shows a preview; a click expands it
 * to the preview plus the full text and, when a link is set, a link button. After each change the
 * item's height on the ExpandoList_Item beside it is recomputed from the message label.
 * SetNewsValues replaces the placeholder texts held in the fields.
 */
using UnityEngine;

public class ExpandoList_NewsItem : MonoBehaviour {

    public UILabel titleLabel;
    public UILabel messageLabel;
    public UIButton urlButton;
    public UILabel clickForMore;

    private ExpandoList_Item myELI;
    private bool isBig = false;
    private string title = "Title";
    private string shortText = "New features include zenvilin textures, new UI, web access, sessions and more.";
    private string longText = "In this release, Zenvilin 3D Anatomy delivers some exciting new features including amazing textures from the world renowned Zenvilin Plates, an improved user interface that makes working in 3D easy, access the software via the web, quickly check out the demo version, register for a free 30 day trial with your pin code from the latest Zenvilin Atlas (6th Edition), toggle between viewer mode and author mode to create dynamic sessions on a specific anatomy topic, view the release notes and let us know your thoughts!";
    private string url = "http://www.anatomy-viewer.example/";
    /// <summary>
    /// Fixed height added to the message label's height. For a 40-unit label the collapsed item is
    /// 33 + 40 = 73, and an expanded item with a link gets 26 more.
    /// </summary>
    private int heightStart = 33;

    void Awake()
    {
        myELI = GetComponent<ExpandoList_Item>();
        messageLabel.text = shortText;
        myELI.height = heightStart + messageLabel.height;
        UIEventListener.Get(urlButton.gameObject).onClick += UrlButton_OnClick;
    }

    public void SetNewsValues(string titleToSet, string messagePreviewToSet, string messageToSet, string urlToSet)
    {
        title = titleToSet;
        shortText = messagePreviewToSet;
        longText = messageToSet;
        if (urlToSet == null)
        {
            // A null link becomes empty, which keeps the link button hidden and makes its click do
            // nothing.
            url = string.Empty;
        }
        else
        {
            url = urlToSet;
        }
        UpdateNewsItem();
    }

    void OnClick()
    {
        isBig = !isBig;
        UpdateNewsItem();
    }

    private void UpdateNewsItem()
    {
        titleLabel.text = title;
        if (isBig)
        {
            messageLabel.text = shortText + "\n\n" + longText;
            myELI.height = heightStart + messageLabel.height;
            if (url.Length > 0)
            {
                myELI.height += 26;
                urlButton.gameObject.SetActive(true);
            }
            clickForMore.gameObject.SetActive(false);
        }
        else
        {
            messageLabel.text = shortText;
            myELI.height = heightStart + messageLabel.height;
            urlButton.gameObject.SetActive(false);
            clickForMore.gameObject.SetActive(true);
        }
        
    }

    private void UrlButton_OnClick(GameObject go)
    {
        if (url.Length > 0)
        {
            if (Application.isWebPlayer)
            {
                // Backslashes are escaped before single quotes so the newly added escape
                // characters are not doubled. This keeps the link inside the single-quoted
                // JavaScript string passed to window.open.
                string escapedUrl = url.Replace("\\", "\\\\").Replace("'", "\\'");
                Application.ExternalEval("window.open('" + escapedUrl + "','_blank')");
            }
            else
            {
                Application.OpenURL(url);
            }
        }
    }
}
