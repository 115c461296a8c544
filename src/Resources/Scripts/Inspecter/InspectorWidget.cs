/*
 * Base for inspector widgets. It keeps the title label and its underline the same colour and
 * exposes the UIWidget's width. OnTweenUpdate takes a tween fraction from 0 to 1 and interpolates
 * rotation and alpha between the stored initial and final values. Sobuku destroys the widget's
 * game object.
 */
using UnityEngine;

namespace BrideDor
{
	public class InspectorWidget : MonoBehaviour 
	{
		public UILabel containerLabelWidget;
		public UISprite line;
		

		public string containerLabel
		{
			get { return containerLabelWidget.text; }
			set { containerLabelWidget.text = value; }
		}
		
		
		public Color containerTitleColor
		{
			get { return containerLabelWidget.color; }
			set 
			{ 
				containerLabelWidget.color = value;
				line.color = value;
			}
		}
		
		public int width
		{
			get { return myWidget.width; }
			set { myWidget.width = value; }
		}
		
		private UIWidget myWidget;
	
		private float transitionTime = 0.5f;
		private float killTime;
		
		private bool _hasBeenShown = false;
		
		
		iTween.EaseType easeType = iTween.EaseType.easeInOutCubic;
		
		
		private Quaternion _initialQ;
		private Quaternion _finalQ;
		
		private float _initialAlpha;
		private float _finalAlpha;
		
		/// <summary>
		/// Subclasses that override this must call base.Awake, or width and OnTweenUpdate will have
		/// no UIWidget to work on.
		/// </summary>
		public virtual void Awake() 
		{
			myWidget = GetComponent<UIWidget>();
		}
		
		void OnTweenUpdate( float val )
		{
			transform.localRotation = Quaternion.Slerp( _initialQ, _finalQ, val );
			
			myWidget.alpha = Mathf.Lerp( _initialAlpha, _finalAlpha, val );
		}
		
		void Sobuku()
		{
			Destroy( gameObject );
		}
	}
}
