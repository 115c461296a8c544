/*
 * Shows the license text from a bundled text resource and opens the online PDF when the download
 * button is clicked.
 */
using UnityEngine;

public class LegalPanel : MonoBehaviour {

    public UILabel EULAText;
    public GameObject downloadButton;

    public GameObject legalDownloadPanel;

    void Awake()
    {
        // Loaded in Awake so the label is filled before any Start runs; a missing asset only logs
        // an error and leaves the label as it is.
        SetEULAFromResources();
    }

    void Start()
    {
        UIEventListener.Get(downloadButton).onClick += ClickOnDownload;
    }

    void ClickOnDownload(GameObject go)
    {
        // The web player opens the link in a new browser tab through JavaScript; other platforms
        // hand it to the system browser.
        if (Application.isWebPlayer)
        {
            Application.ExternalEval("window.open('http://play.example/EULA.pdf','_blank')");
        }
        else
        {
            Application.OpenURL("http://play.example/EULA.pdf");
        }
    }

    void SetEULAFromResources()
    {
        TextAsset asset = (TextAsset)Resources.Load("ObvoRa_EULA");
        if (asset == null)
        {
            Debug.LogError("No ObvoRa_EULA.txt found in the Resources");
            return;
        }
        EULAText.text = asset.text;
    }

	
}
