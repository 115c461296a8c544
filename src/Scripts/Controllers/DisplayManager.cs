/*
 * Awake loads the settings from the CA_DisplaySettings PlayerPrefs string, falling back to
 * defaults and to the largest listed resolution. It then goes fullscreen when forced, unless an
 * always-windowed argument was given. Each public change ends in StoreValues, which rewrites that
 * PlayerPrefs entry and raises OnChange; SetFullscreen also raises OnFullscreenFlip. The component
 * is added to rootGO the first time use is read.
 */
using UnityEngine;
using System;

namespace PelteTo
{
	/// <summary>
	/// Window and fullscreen management: remembers the last windowed size, the fullscreen resolution and the
	/// force-fullscreen choice (PlayerPrefs), and switches between them with Screen.SetResolution.
	/// </summary>
	public class DisplayManager : Controller
	{
		public class DisplaySettingsClass
		{
			public int lastWindowedWidth = 1024;
			public int lastWindowedHeight = 768;
			public int fullscreenWidth;
			public int fullscreenHeight;
			public bool forceFullscreen;
		}

		static DisplayManager _use;
		public static DisplayManager use
		{
			get
			{
				// Unity's bool test also treats a destroyed component as missing, so a new one is
				// added; without rootGO, use returns null.
				if (!_use)
				{
					if (rootGO == null)
						return null;
					_use = rootGO.AddComponent<DisplayManager>();
				}
				return _use;
			}
		}

		public event Action OnChange;
		public event Action<bool> OnFullscreenFlip;

		public DisplaySettingsClass myData;

		private bool _isAlwaysWindowed;

		public bool isFullscreen
		{
			get { return Screen.fullScreen; }
		}

		/// <summary>Started with -always-windowed or -popupwindow (the zSpace shortcut): never goes fullscreen by itself.</summary>
		public bool isAlwaysWindowed
		{
			get { return _isAlwaysWindowed; }
		}

		void Awake()
		{
			foreach (string arg in Environment.GetCommandLineArgs())
			{
				// Contains matches anywhere in an argument, so both flags count, and so does any
				// longer argument that contains either word.
				if (arg.Contains("always-windowed") || arg.Contains("popupwindow"))
					_isAlwaysWindowed = true;
			}

			if (PlayerPrefs.HasKey("CA_DisplaySettings"))
				myData = Utilities.Deserialize<DisplaySettingsClass>(PlayerPrefs.GetString("CA_DisplaySettings"));
			if (myData == null)
				myData = new DisplaySettingsClass();
			// A missing or non-positive stored fullscreen size is replaced by the largest listed
			// resolution.
			if (myData.fullscreenWidth <= 0 || myData.fullscreenHeight <= 0)
				SetLargestFullscreenSize();

			if (myData.forceFullscreen && !_isAlwaysWindowed && !Screen.fullScreen)
				SetFullscreen(true);
		}

		public void ToggleFullscreen()
		{
			SetFullscreen(!Screen.fullScreen);
		}

		public void ToggleForceFullscreen()
		{
			myData.forceFullscreen = !myData.forceFullscreen;
			// Turning the force on while windowed switches to fullscreen, which stores the change;
			// turning it off only stores it and leaves the current mode.
			if (myData.forceFullscreen && !Screen.fullScreen)
				SetFullscreen(true);
			else
				StoreValues();
		}

		public void ResetWindowSize()
		{
			DisplaySettingsClass defaults = new DisplaySettingsClass();
			myData.lastWindowedWidth = defaults.lastWindowedWidth;
			myData.lastWindowedHeight = defaults.lastWindowedHeight;
			if (!Screen.fullScreen)
				Screen.SetResolution(myData.lastWindowedWidth, myData.lastWindowedHeight, false);
			StoreValues();
		}

		public void ResetFullscreenSize()
		{
			SetLargestFullscreenSize();
			if (Screen.fullScreen)
				Screen.SetResolution(myData.fullscreenWidth, myData.fullscreenHeight, true);
			StoreValues();
		}

		void SetFullscreen(bool fullscreen)
		{
			if (fullscreen)
			{
				// keep the size the user gave the window for the way back
				if (!Screen.fullScreen)
				{
					myData.lastWindowedWidth = Screen.width;
					myData.lastWindowedHeight = Screen.height;
				}
				Screen.SetResolution(myData.fullscreenWidth, myData.fullscreenHeight, true);
			}
			else
			{
				Screen.SetResolution(myData.lastWindowedWidth, myData.lastWindowedHeight, false);
			}
			// Screen.width and Screen.height may still show the old size here, because Unity
			// applies SetResolution later.
			Debug.Log("DisplayManager - fullscreen: " + fullscreen + " " + Screen.width + "x" + Screen.height);

			StoreValues();
			if (OnFullscreenFlip != null)
				OnFullscreenFlip(fullscreen);
		}

		void SetLargestFullscreenSize()
		{
			myData.fullscreenWidth = 0;
			myData.fullscreenHeight = 0;
			// Width and height are maximized separately, so the pair need not be one listed mode:
			// 1920x1080 and 1600x1200 give 1920x1200.
			foreach (Resolution res in Screen.resolutions)
			{
				myData.fullscreenWidth = Mathf.Max(myData.fullscreenWidth, res.width);
				myData.fullscreenHeight = Mathf.Max(myData.fullscreenHeight, res.height);
			}
		}

		void StoreValues()
		{
			// Writes the same string form that Awake deserializes.
			PlayerPrefs.SetString("CA_DisplaySettings", Utilities.Serialize(myData));
			if (OnChange != null)
				OnChange();
		}
	}
}
