/*
 * Draws the leader line from the label to the callout's root as a two-knot spline. It updates on
 * callout changes, on text edits in the reference input and on an "UpdateCalloutLeader"
 * notification. Each update waits a few frames, picks the label edge nearest the root, moves this
 * transform to that edge, then rebuilds the spline and tube mesh. The first knot sits at this
 * transform with handles along the edge's outward direction; the last sits at the root with
 * handles along the root's forward axis.
 */
using UnityEngine;
using System.Collections;
using PelteTo;

public class Callout_Updateleader : Callout_ApplyParameter 
{
	public float smoothCoefToUse = 0.5f;

	UIWidget.Pivot myPivot = UIWidget.Pivot.Left;
	public UIWidget reference;
	
	UIInput myInput;
	MegaShapeLine myLine;
	MegaSpline mySpline;
	
	override protected void Start()
	{	
		myLine = GetComponent<MegaShapeLine>();
		mySpline = myLine.splines[ 0 ];   
		myLine.ResetMesh();
		myInput = reference.GetComponent<UIInput>();
        EventDelegate.Add(myInput.onChange, OnCalloutChange, false);
        NotificationCenter.DefaultCenter().AddObserver(this, "UpdateCalloutLeader" );
        
        // base.Start runs last because it calls OnCalloutChange, which needs the line, spline and
        // input already set.
        base.Start();
    }
    
    void OnDestroy()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "UpdateCalloutLeader" );
    }
	
	override protected void OnCalloutChange()
	{
		// Each change starts its own coroutine, so several changes close together each rebuild the
		// line.
		StartCoroutine(DoChange());
	}
    
    void UpdateCalloutLeader()
    {
        OnCalloutChange();
    }
    
    IEnumerator DoChange()
    {
		//when going up penalites, the values aren't actually updated until next frame.
		//those funcs are dependent on labelLength, making the lead length not update live
		//so delay a few frames
		yield return null;
        yield return null;
        yield return null;
        yield return null;
		UpdateAnchor();
		transform.position = GetAnchorWorldPosition( myPivot );
				
		// For Unity, a size of 0.5 gives 0.5075; other products use 0.05. With the default
		// coefficient of 0.5 and a root two units from the label, Unity handles come out about
		// 0.51 long.
		float smoothness = Mathf.Lerp( 0.015f, 1.0f, (1.0f - myData.size) );
		if ( ProductManager.use.product != ProductManager.Product.Unity )
		{
			smoothness = Mathf.Lerp( 0.01f, 0.5f, (1.0f - myData.size) );
			smoothness = 0.05f;
		}
		smoothness *= smoothCoefToUse;
		float dist = Vector3.Distance( myCallout.rootPosition_world, myCallout.labelPosition_world);
		float handleLength = dist * smoothness;
		
		MegaKnot firstKnot = mySpline.knots[ 0 ];
		
		Vector3 dir = Vector3.zero;
		if( myPivot == UIWidget.Pivot.Top )
		{
			dir = Vector3.up;
		}
		if ( myPivot == UIWidget.Pivot.Bottom )
		{
			dir = Vector3.down;
		}
		if ( myPivot == UIWidget.Pivot.Right )
		{
			dir = Vector3.right;
		}
		if ( myPivot == UIWidget.Pivot.Left )
		{
			dir =  Vector3.left;
		}
		// The edge direction is turned by the label's rotation, then expressed in this transform's
		// space because the knots are local.
		Vector3 worldDir = myCallout.labelRotation_world * dir;
		Vector3 localDir = transform.InverseTransformDirection( worldDir ).normalized;
		
		// This transform was just moved to the anchor, so the first knot sits at its local origin.
		// invec and outvec are positions on either side of the knot.
		firstKnot.p = Vector3.zero;   
		firstKnot.invec = -1.0f * handleLength * localDir;
		firstKnot.outvec = handleLength * localDir;
		
		
		MegaKnot lastKnot = mySpline.knots[ 1 ];
	
		worldDir = myCallout.rootRotation_world * Vector3.forward;
		localDir = transform.InverseTransformDirection( worldDir ).normalized; 
		Vector3 localPos = transform.InverseTransformPoint( myCallout.rootPosition_world );
		lastKnot.p = localPos;
		// The root knot's handles straddle the root along its forward axis. For stylus-made
		// callouts, that axis is the surface normal at creation.
		lastKnot.invec = localPos + handleLength * localDir;
		lastKnot.outvec = localPos - handleLength * localDir;

		// The length is recalculated before the tube mesh is built from it.
		mySpline.CalcLength();
		myLine.BuildTubeMesh();
	}

	//*****************************************************************************
	// get where the leader should be connected to.  We want to pick the side that
	// IS closest to the root
	//*****************************************************************************
	void UpdateAnchor()
	{
	    
		Vector3 rootPos = myCallout.rootPosition_world;

		// Ties keep the earlier side in the order Left, Right, Top, Bottom, because only a
		// strictly shorter distance replaces the best.
		UIWidget.Pivot bestPivot = UIWidget.Pivot.Left;

		float dist = Vector3.Distance( rootPos, GetAnchorWorldPosition( UIWidget.Pivot.Left ) );
        UIWidget.Pivot testPivot = UIWidget.Pivot.Right;
		float testDist = Vector3.Distance( rootPos, GetAnchorWorldPosition( testPivot ) );
		if ( testDist < dist )
		{
			dist = testDist;
			bestPivot = testPivot;
		}
        testPivot = UIWidget.Pivot.Top;
		testDist = Vector3.Distance( rootPos, GetAnchorWorldPosition( testPivot ) );
		if ( testDist < dist )
		{
			dist = testDist;
			bestPivot = testPivot;
		}
        testPivot = UIWidget.Pivot.Bottom;
		testDist = Vector3.Distance( rootPos, GetAnchorWorldPosition( testPivot ) );
		if ( testDist < dist )
		{
			dist = testDist;
			bestPivot = testPivot;
		}
		
		myPivot = bestPivot;
	}
	
	Vector3 GetAnchorWorldPosition( UIWidget.Pivot anchorSide )
	{
		// localCorners run bottom-left, top-left, top-right, bottom-right, so each side's anchor
		// is the midpoint of its two corners.
		Vector3[] verts = reference.localCorners;
		
		Vector3 returnValue = Vector3.zero;
		
		if ( anchorSide == UIWidget.Pivot.Left )
		{
			returnValue = Vector3.Lerp( verts[0], verts[1], 0.5f );
		}
        else if ( anchorSide == UIWidget.Pivot.Right )
        {
            returnValue = Vector3.Lerp(verts[2],verts[3], 0.5f );
        }
		else if ( anchorSide == UIWidget.Pivot.Bottom )
		{
			returnValue = Vector3.Lerp( verts[0], verts[3], 0.5f );
		}       
		else if ( anchorSide == UIWidget.Pivot.Top )
		{
			returnValue = Vector3.Lerp( verts[1], verts[2], 0.5f );
		}
        else if ( anchorSide == UIWidget.Pivot.BottomLeft )
        {
            returnValue = verts[0];
        }
        else if ( anchorSide == UIWidget.Pivot.TopLeft )
        {
            returnValue = verts[1];
        }
        else if ( anchorSide == UIWidget.Pivot.TopRight )
        {
            returnValue = verts[2];
        }
        else if ( anchorSide == UIWidget.Pivot.BottomRight )
        {
            returnValue = verts[3];
        }
		
		// Any other pivot, such as Center, leaves the widget's local origin. The chosen point is
		// then converted to world space.
		return reference.transform.TransformPoint(returnValue);
	}
}
