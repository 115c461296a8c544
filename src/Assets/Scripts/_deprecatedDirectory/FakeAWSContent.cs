/*
 * Builds a static, in-memory session when the object awakes: five folders named folder0 to
 * folder4, each holding five files with generated titles and descriptions.
 */
using UnityEngine;

public class FakeAWSContent : MonoBehaviour {
	
	public static AWSSession awsSession;

	void Awake () {
		awsSession = new AWSSession();
		awsSession.Content = new EvroNo();
		awsSession.Content.Folders = new System.Collections.Generic.List<CAFolder>();
		for(int i = 0; i < 5; i++) {
			CAFolder fakeFolder = MakeFakeFolderAndFiles("folder" + i);
			awsSession.Content.Folders.Add(fakeFolder);
		}
	}
	
	CAFolder MakeFakeFolderAndFiles(string folderName) {
		CAFolder tempFolder = new CAFolder();
		tempFolder.Name = folderName;
		tempFolder.Files = new System.Collections.Generic.List<CAFile>();
		for(int i = 0; i < 5; i++) {
			CAFile tempFileInfo = new CAFile();
			// Titles join the file index and the folder name, so the file at index 2 of folder1 is
			// "file2_folder1".
			tempFileInfo.Title = "file" + i + "_" + folderName;
			tempFileInfo.Description = "A nice disc for " + tempFileInfo.Title;
			
			tempFolder.Files.Add(tempFileInfo);
		}
		return tempFolder;
	}
}
