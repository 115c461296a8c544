/*
 * A done button that passes clicks on as ClickOnDone and exposes its UIButton enabled state and
 * its SimpleTooltip text. Both components are fetched in Awake, so the properties must not be used
 * before Awake runs.
 */
using UnityEngine;

namespace BrideDor
{
	public class InspectorDoneButton : InspectorWidget 
	{
		public event System.Action ClickOnDone;
		
		private UIButton myButton;
		private SimpleTooltip myTooltip;
		
		public bool isEnabled
		{
			get { return myButton.isEnabled; }
			set { myButton.isEnabled = value; }
		}
		
		public string tooltip
		{
			get { return myTooltip.displayString; }
			set { myTooltip.displayString = value; }
		}
		
		
		public override void Awake()
		{
			base.Awake();
			myButton = GetComponent<UIButton>();
			myTooltip = GetComponent<SimpleTooltip>();
		}
		
		/// <summary>
		/// Receives NGUI's click message. It does nothing when nobody has subscribed.
		/// </summary>
		void OnClick()
		{
			if(ClickOnDone != null) ClickOnDone();
		}
	}
}
