/*
 * Lays out a row of color swatches and an optional transparency slider, and turns clicks and
 * slider moves into events. A swatch click raises SetColor with that swatch's color. Slider moves
 * outside a thumb press raise SetAlpha. During a press, OnSliderStart fires, OnSliderUpdate fires
 * for each move, and OnSliderFinish fires on release with the change since the press. The width is
 * recomputed whenever a swatch is added or the slider is shown or hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using I2.Loc;
using UnityEngine.UI;

namespace BrideDor {
	public class AppearanceWidget : InspectorWidget
	{
		public GameObject swatchPrefab;
		public UI_HorizontalSlider slider;

		//variables
		bool isSlidingSlider = false;
		/// <summary>
		/// Slider percent recorded at thumb press, used to report the net change on release.
		/// </summary>
		float sliderStartValue;

		bool _showTransparentSlider = true;

		//events
		public event System.Action<float> SetAlpha;
		public event System.Action<Color> SetColor; 
		public event System.Action<float> OnSliderUpdate;
		public event System.Action<float> OnSliderFinish;
		public event System.Action OnSliderStart;

		//dictionaries
		Dictionary<GameObject, Color> swatchLookup = new Dictionary<GameObject, Color> ();


		int gap = 3;
		int swatchSize = 48;
		int minSize = 40;

		/// <summary>
		/// Setting this also shows or hides the slider object and recomputes the width.
		/// </summary>
		public bool showTransparentSlider
		{
			get { return _showTransparentSlider; }
			set { 
				_showTransparentSlider = value;
				slider.gameObject.SetActive(_showTransparentSlider);
				SetWidgetSize ();
			}
		}

		public virtual void Start ()
		{
			slider.OnSliderUpdate += HandleOnSliderUpdate;
			slider.OnSliderThumbPress += OnSliderThumbPress;
		}

		public void AddSwatch (Color color, string tooltip, bool isOutlined = false)
		{
			//find position
			int swatches = swatchLookup.Count;
			// Each swatch takes 48 plus a 3 gap after a 24 offset, so the third swatch (2
			// existing) lands at x = 2 * 51 + 24 = 126.
			int xOffset = swatches * (swatchSize + gap) + 24;
			Vector3 newSwatchPos = new Vector3 (xOffset, 9, 0);
			//instantiate
			GameObject swatch = NGUITools.AddChild (gameObject, swatchPrefab);
			swatch.transform.localPosition = newSwatchPos;
			//set values
			ColorSwatch swatchInstance = swatch.GetComponent<ColorSwatch> ();
			swatchInstance.SetupSwatch (color, tooltip, isOutlined);

			//set tooltip
			I2.Loc.Localize myLabel = swatch.transform.Find ("Label").GetComponent<I2.Loc.Localize> ();
			if (myLabel != null) {
				myLabel.SetTerm (tooltip, null);
			}

			//store inspector-side ref - for on click events
			swatchLookup.Add (swatch, color);

			//set on click event
			UIEventListener.Get (swatch).onClick += OnClick;
			SetWidgetSize ();
		}

		void SetWidgetSize ()
		{
			int colorSwatchWidth = 0;
			if (swatchLookup.Count > 0) {
				// Swatches add n * 48 plus the gaps between them, and the slider adds 156 plus one
				// gap when swatches exist. Three swatches with the slider give 144 + 6 + 156 + 3 =
				// 309, and the result is never below 40.
				colorSwatchWidth = swatchLookup.Count * swatchSize + (swatchLookup.Count - 1) * gap;
			}

			if (showTransparentSlider) {
				colorSwatchWidth += (156);
				if (swatchLookup.Count > 0) {
					colorSwatchWidth += gap;
				}
			}

			width = Mathf.Max (colorSwatchWidth, minSize);
		}

		#region EVENTS
		void OnClick (GameObject go)
		{
			//fire appropriate event
			Color color;
			if (swatchLookup.TryGetValue (go, out color)) {
				
				if (SetColor != null)
					SetColor (color);
			}
		}

		void OnSliderThumbPress (bool isPress)
		{
			if (isPress)
			{
				
				if (OnSliderStart != null)
					OnSliderStart();

				sliderStartValue = slider.GetCurrentPercent();
			}else{
				// The event carries the difference from the press value, so pressing at 0.2 and
				// releasing at 0.7 reports 0.5.
				float deltaSlider = slider.GetCurrentPercent() - sliderStartValue;

				if (OnSliderFinish != null)
					OnSliderFinish(deltaSlider);

			}

			// Set after the events so HandleOnSliderUpdate routes moves during a press to
			// OnSliderUpdate rather than SetAlpha.
			isSlidingSlider = isPress;
		}
		
		void HandleOnSliderUpdate (float percent)
		{
			if (isSlidingSlider) {
				
				if (OnSliderUpdate != null)
					OnSliderUpdate (percent);
				
			} else if (SetAlpha != null)
				SetAlpha (percent);
		}
		#endregion

	}
}
