using UnityEngine;

namespace PelteTo {
	public class BackgroundColor : MonoBehaviour {

		public static BackgroundColor use;

		Color _defaultColor;
		UISprite mySprite;

		void Awake() {
			use = this;
		}

		// Use this for initialization

		void Start () {
			mySprite = GetComponent<UISprite>();
			_defaultColor = mySprite.color;
		}

		/// <summary>
		/// Change the background color to targetcolor instantly, then tween to the original color over time.
		/// </summary>
		public void BumpBackgroundColor(Color color, float time)
		{
			mySprite.color = color;
			TweenColor.Begin(gameObject, time, _defaultColor);
		}
	}
}
