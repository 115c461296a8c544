/*
 * Loads a session list from the XML resource sessionList in the configured folder and passes it to
 * the directory panel by message. When an item is clicked, it opens the session whose title
 * matches.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;
using System.Xml.Serialization;

public class SessionListFromXML : MonoBehaviour {

	public string folder;
	public GameObject myDirectoryPanel;

	List<SessionListItem> list = new List<SessionListItem>();

	void Start () {
		string path = folder + "/sessionList";

		TextAsset t = (TextAsset)Resources.Load(path);

		list = PelteTo.Utilities.Deserialize<List<SessionListItem>>(t.text);

		myDirectoryPanel.SendMessage("UpdateDirectoryTable", list);
	}

	void SingleClickOnSessionItem(string title){
		foreach(SessionListItem session in list){
			// Every entry with a matching title is opened, so duplicate titles open more than one
			// session.
			if(session.title == title){
				string sessionPath = folder + "/" + session.sessionFile;
				OpenSession_PanelManager.use.GetStreamingSession(sessionPath);
			}
		}
	}
}
