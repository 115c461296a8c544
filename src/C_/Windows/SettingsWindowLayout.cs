/*
 * Lays out the settings window vertically according to the platform and the current
 * authorizations. FigureOutLayout sets the show flags. SetLayout stacks the visible sections
 * downward from y = -145, grows the window by the stacked height and moves
 * DynamicallyUpdatedRootGO to half the new height. This runs only once, in Start.
 */
using UnityEngine;
using I2.Loc;

public class SettingsWindowLayout : MonoBehaviour 
{
	public GameObject SettingsWindowGO;
	public GameObject DynamicallyUpdatedRootGO;
	
	public GameObject PlatformSection;
	public GameObject PlatformDesktop;
	public GameObject PlatformVR;
	public GameObject PlatformZSpace;
	
	public GameObject LocalKeysSection;

	private bool showPlatformSection;
	private bool showDesktop;
	private bool showVR;
	private bool showZSpace;
	private bool showLocalKeysSection;

	private int minWindowHeight = 250;

	private void Start()
	{
		UpdateLayout();
	}

	private void UpdateLayout()
	{
		Debug.Log("SettingsWindowLayout - UpdateLayout");
		FigureOutLayout();
		SetLayout();
	}

	
	private void FigureOutLayout()
	{
		// On the web neither optional section is shown.
		if(PelteTo.ApplicationVariables.use.osPlatform == PelteTo.ApplicationVariables.OSPlatform.Web)
		{
			showPlatformSection = false;
			showDesktop = false;
			showVR = false;
			showZSpace = false;
			showLocalKeysSection = false;
		}
		else
		{
			// Desktop is offered only alongside VR or zSpace. So whenever the platform section is
			// shown it includes Desktop, and with neither option authorized the whole section is
			// hidden. Local keys are shown on every platform except the web.
			showDesktop = false;
			if(ObvoRa.AuthorizeApplication.use.isAuthorizedForVR)
			{
				showVR = true;
				showDesktop = true;
			}
			else
			{
				showVR = false;
			}

			if(ObvoRa.AuthorizeApplication.use.isAuthorizedForZSpace)
			{
				showZSpace = true;
				showDesktop = true;
			}
			else
			{
				showZSpace = false;
			}


			if(showDesktop || showVR || showZSpace)
			{
				showPlatformSection = true;
			}
			else
			{
				showPlatformSection = false;
			}

			showLocalKeysSection = true;
		}
	}


	private void SetLayout()
	{
		// currentY is the next free top edge and drops by each placed widget's height.
		// currentButtonY places buttons inside PlatformSection, starting 30 below its top.
		float startY = -145f;
		float currentY = startY;
		
		if(showPlatformSection)
		{
			PlatformSection.transform.localPosition = new Vector3(PlatformSection.transform.localPosition.x, currentY, PlatformSection.transform.localPosition.z);
			PlatformSection.SetActive(true);
			// Take a section 40 high, Desktop and VR buttons 30 high each and a keys section 60
			// high. Then currentY goes -145, -185, -215, -245, -255 after the 10-unit gap, and
			// -315 after the keys.
			currentY -= PlatformSection.GetComponent<UIWidget>().height;
			
			float currentButtonY = -30f;
			
			if(showDesktop)
			{
				PlatformDesktop.transform.localPosition = new Vector3(PlatformDesktop.transform.localPosition.x, currentButtonY, PlatformDesktop.transform.localPosition.z);
				PlatformDesktop.SetActive(true);
				currentButtonY -= PlatformDesktop.GetComponent<UIWidget>().height;
				currentY -= PlatformDesktop.GetComponent<UIWidget>().height;
			}
			else
			{
				PlatformDesktop.SetActive(false);
			}


			if(showVR)
			{
				PlatformVR.transform.localPosition = new Vector3(PlatformVR.transform.localPosition.x, currentButtonY, PlatformVR.transform.localPosition.z);
				PlatformVR.SetActive(true);
				currentButtonY -= PlatformVR.GetComponent<UIWidget>().height;
				currentY -= PlatformVR.GetComponent<UIWidget>().height;
			}
			else
			{
				PlatformVR.SetActive(false);
			}

			if(showZSpace)
			{
				PlatformZSpace.transform.localPosition = new Vector3(PlatformZSpace.transform.localPosition.x, currentButtonY, PlatformZSpace.transform.localPosition.z);
				PlatformZSpace.SetActive(true);
				currentButtonY -= PlatformZSpace.GetComponent<UIWidget>().height;
				currentY -= PlatformZSpace.GetComponent<UIWidget>().height;
			}
			else
			{
				PlatformZSpace.SetActive(false);
			}

			currentY -= 10f;
		}
		else
		{
			PlatformSection.SetActive(false);
		}
		
		if(showLocalKeysSection)
		{
			LocalKeysSection.transform.localPosition = new Vector3(LocalKeysSection.transform.localPosition.x, currentY, LocalKeysSection.transform.localPosition.z);
			LocalKeysSection.SetActive(true);
			currentY -= LocalKeysSection.GetComponent<UIWidget>().height;
		}
		else
		{
			LocalKeysSection.SetActive(false);
		}


		// Continuing the example: windowHeight = 250 + |-315 - (-145)| = 420, and the root moves
		// to y = 210.
		int windowHeight = minWindowHeight + (int)Mathf.Abs(currentY - startY);
		SettingsWindowGO.GetComponent<UIWidget>().height = windowHeight;

		DynamicallyUpdatedRootGO.transform.localPosition = new Vector3(DynamicallyUpdatedRootGO.transform.localPosition.x, windowHeight / 2f, DynamicallyUpdatedRootGO.transform.localPosition.z);
	}
}
