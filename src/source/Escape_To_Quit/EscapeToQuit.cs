/*
 * On release of Escape, asks the shared quit controller to end the application.
 */
using UnityEngine;

public class EscapeToQuit : MonoBehaviour {

	void Update () {

        if (Input.GetKeyUp(KeyCode.Escape))
            ApplicationQuitController.use.RequestApplicationQuit();
	}
}
