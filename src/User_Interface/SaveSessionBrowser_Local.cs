using UnityEngine;
using PelteTo;

//	The Save-As window's local tab: the file browser's save side (OpenSessionBrowser_LocalTOC uses its open side), in the
//	folder last saved to. A file clicked, or the name typed and Save, is where the session is saved (a file that is there
//	after the browser's confirm), and the window closes.
public class SaveSessionBrowser_Local : MonoBehaviour {

	public UIInput fileNameInput;

	string extention = ".cas";

	void OnEnable () {
		if (ProductManager.use.product != ProductManager.Product.ObvoRa) {
			extention = ".csSession";
		}
		UniFileBrowserModelLogic.use.SetPath(PlayerPrefs.GetString("lastSavedDirectory", PathManager.use.userDocuments));
		UniFileBrowserModelLogic.use.filterFiles = true;
		UniFileBrowserModelLogic.use.filterFileExtensions = new string[1] { extention };
		UniFileBrowserModelLogic.use.SaveFileWindow(SaveFile);
	}

	void OnDisable () {
		UniFileBrowserModelLogic.use.CloseFileWindow();
	}

	public void ClickOnSave () {
		string fileName = fileNameInput.value;
		if (fileName.Length > 0 && !fileName.EndsWith(extention)) {
			fileName += extention;
		}
		UniFileBrowserModelLogic.use.setFileName(fileName, false);
		UniFileBrowserModelLogic.use.triggerSelectFile();
	}

	void SaveFile (string pathToFile) {
		SessionManager.use.SaveSession_local(pathToFile);
		NGUITools.FindInParents<SaveSession_PanelManager>(gameObject).CloseWindow();
	}
}
