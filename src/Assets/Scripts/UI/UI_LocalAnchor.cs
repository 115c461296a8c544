/*
 * Places its transform on a side, corner or center of a reference widget, using only that widget's
 * width and height. The position is half the width or height from the local origin, inset by the
 * matching padding. It recalculates on the parent panel's clip move, when SetSide changes the
 * side, and every frame while liveUpdate is set. ExecuteInEditMode makes these callbacks run in
 * the editor too.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class UI_LocalAnchor: MonoBehaviour
{
	public enum Side
	{
		Left,
		Top,
		Right,
		Bottom,
		Center,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
	
	public Side side;
	
	public UIWidget reference;
	
	public RectOffset padding;
	
	public bool liveUpdate;
	
	private UIPanel myPanel;
	
	
	/// <summary>
	/// Setting the side it already has does not recalculate the position.
	/// </summary>
	public void SetSide( Side setTo )
	{
		if( setTo == side ){
			return;	
		}
		
		side = setTo;
		OnChange(null);
	}
	
	void Start()
	{
		myPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		if( myPanel != null ){
			myPanel.onClipMove += OnChange;
		}
	}
	
	void OnDestroy()
	{
		if( myPanel != null ){
			myPanel.onClipMove -= OnChange;
		}
	}
	
	void OnChange(UIPanel panel)
	{
		Vector3 refBounds = new Vector3( (float)reference.width, (float)reference.height, 0 );
		// Center matches none of the branches below, so it keeps this zero position.
		Vector3 localPos = Vector3.zero;
		
		if( side == Side.Left )
		{
			// For a width of 200 and padding.left of 10, x is -100 + 10 = -90.
			localPos.x = -0.5f * refBounds.x + padding.left ;
		}
		else if( side == Side.Right ){
			localPos.x = 0.5f * refBounds.x - padding.right ;
		}
		else if( side == Side.Bottom ){
			localPos.y = -0.5f * refBounds.y + padding.bottom ;
		}
		else if( side == Side.Top ){
			localPos.y = 0.5f * refBounds.y - padding.top ;
		}
		else if( side == Side.TopLeft )
		{
			localPos.x = -0.5f * refBounds.x + padding.left ;
			localPos.y = 0.5f * refBounds.y - padding.top ;
		}
		else if( side == Side.TopRight )
		{
			localPos.x = 0.5f * refBounds.x - padding.right ;
			localPos.y = 0.5f * refBounds.y - padding.top ;
		}
		else if( side == Side.BottomLeft )
		{
			localPos.x = -0.5f * refBounds.x + padding.left ;
			localPos.y = -0.5f * refBounds.y + padding.bottom ;
		}
		else if( side == Side.BottomRight )
		{
			localPos.x = 0.5f * refBounds.x - padding.right ;
			localPos.y = -0.5f * refBounds.y + padding.bottom  ;
		}
		
		transform.localPosition = localPos;
	}

	void Update () {
		if (liveUpdate) {
	
			OnChange (null);
		}
	}
}
