/*
 * A lazily created singleton that holds anchor transforms for the nine pivots of the display
 * plane. Reading use creates a HUD GameObject if none exists, registers it as the display plane's
 * hudRoot and keeps it across scene loads. Each anchor property builds its child object with a
 * CADisplayAnchor on first read and caches it. GetAnchorTransform maps a pivot to the matching
 * property.
 */
using UnityEngine;

namespace PelteTo{
	public class HUD : MonoBehaviour {
		private static HUD _use;
		private Transform displayT;
		private Transform _centerAnchor;
		private Transform _leftAnchor;
		private Transform _rightAnchor;
		private Transform _topAnchor;
		private Transform _bottomAnchor;
		private Transform _topLeftAnchor;
		private Transform _topRightAnchor;
		private Transform _bottomLeftAnchor;
		private Transform _bottomRightAnchor;

		/// <summary>
		/// A HUD already in a scene sets _use in Awake, so this getter only builds a new one when
		/// none has awoken yet.
		/// </summary>
		public static HUD use { get {
				if (_use == null) {
					GameObject g = new GameObject("HUD");
					_use = g.AddComponent<HUD>();
					CADisplayPlane.use.hudRoot = g;
					DontDestroyOnLoad(g);
				}
				return _use;
			}
		}
		
		/// <summary>
		/// A destroyed anchor compares equal to null in Unity, so it is rebuilt on the next read.
		/// </summary>
		public Transform centerAnchor { get { 
				if (_centerAnchor == null) { 
					_centerAnchor = MakeAnchor(UIWidget.Pivot.Center);
				}
				return _centerAnchor;
		} }
		
		public Transform leftAnchor { get { 
				if (_leftAnchor == null) { 
					_leftAnchor = MakeAnchor(UIWidget.Pivot.Left);
				}
				return _leftAnchor;
		} }

		public Transform rightAnchor { get { 
				if (_rightAnchor == null) { 
					_rightAnchor = MakeAnchor(UIWidget.Pivot.Right);
				}
				return _rightAnchor;
		} }
		
		public Transform topAnchor { get { 
				if (_topAnchor == null) { 
					_topAnchor = MakeAnchor(UIWidget.Pivot.Top);
				}
				return _topAnchor;
		} }

		public Transform bottomAnchor { get { 
				if (_bottomAnchor == null) { 
					_bottomAnchor = MakeAnchor(UIWidget.Pivot.Bottom);
				}
				return _bottomAnchor;
		} }


		public Transform topLeftAnchor { get { 
				if (_topLeftAnchor == null) { 
					_topLeftAnchor = MakeAnchor(UIWidget.Pivot.TopLeft);
				}
				return _topLeftAnchor;
		} }
		

		public Transform topRightAnchor { get { 
				if (_topRightAnchor == null) { 
					_topRightAnchor = MakeAnchor(UIWidget.Pivot.TopRight);
				}
				return _topRightAnchor;
		} }

		public Transform bottomLeftAnchor { get { 
				if (_bottomLeftAnchor == null) { 
					_bottomLeftAnchor = MakeAnchor(UIWidget.Pivot.BottomLeft);
				}
				return _bottomLeftAnchor;
		} }

		public Transform bottomRightAnchor { get { 
				if (_bottomRightAnchor == null) { 
					_bottomRightAnchor = MakeAnchor(UIWidget.Pivot.BottomRight);
				}
				return _bottomRightAnchor;
		} }

		public Transform GetAnchorTransform(UIWidget.Pivot pivot) {
			
			switch (pivot) {
			case UIWidget.Pivot.Bottom:
				return bottomAnchor;
			case UIWidget.Pivot.BottomLeft:
				return bottomLeftAnchor;
			case UIWidget.Pivot.BottomRight:
				return bottomRightAnchor;
			case UIWidget.Pivot.Center:
				return centerAnchor;
			case UIWidget.Pivot.Left:
				return leftAnchor;
			case UIWidget.Pivot.Right:
				return rightAnchor;
			case UIWidget.Pivot.Top:
				return topAnchor;
			case UIWidget.Pivot.TopLeft:
				return topLeftAnchor;
			case UIWidget.Pivot.TopRight:
				return topRightAnchor;
			}
			// Any pivot value not listed above falls back to the center anchor.
			return centerAnchor;
		}

		
		void Awake(){
			// The last HUD to awake becomes the instance that use returns.
			_use = this;
		}

		private Transform MakeAnchor(UIWidget.Pivot pivot) {
			if (displayT == null) { displayT = CADisplayPlane.use.transform; }
			
			// The anchor is named after its pivot and parented to the HUD, so it shares the HUD's
			// lifetime across scene loads. The pivot is handed to its CADisplayAnchor.
			GameObject g = new GameObject(pivot.ToString());
			g.transform.parent = transform;
			CADisplayAnchor hanchor = g.AddComponent<CADisplayAnchor>();
			hanchor.myAnchorPivot = pivot;
			return g.transform;
		}

	}
}
