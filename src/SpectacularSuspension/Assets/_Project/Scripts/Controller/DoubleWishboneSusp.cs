/*
 * Animates a front double-wishbone suspension on screen. Start builds a left and a right four-bar
 * linkage from fixed world positions as bare pivot transforms, then registers each named child
 * mesh to follow one pivot. The GUI sliders write flex and steering through properties whose
 * setters re-solve both linkages, with the right side mirrored, and re-aim a separate pivot for
 * the anti-roll bar. Each Update then optionally spins the wheel hubs and copies every pivot's
 * change in pose onto its meshes, so a slider change reaches the meshes in the following Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DoubleWishboneSusp : MonoBehaviour {

	public GUISkin skin;
    /// <summary>
    /// When true, Update spins both wheel hubs at 60 degrees per second.
    /// </summary>
    public bool rotateWheels = false;
	
	#region Variables
	private float _flex;
	/// <summary>
	/// Angle in degrees that MoveLinkage applies as pivotA's rotation. The setter re-solves only
	/// when the value actually differs, so a slider that returns the same value on every OnGUI pass
	/// triggers no work.
	/// </summary>
	private float flex
	{
		get {return _flex;}
		set	
		{
	   if (value != _flex) {
				_flex = value;
                FourBarLinkageSimulator();
            }
		}
	}
	
	private float _steering;
	/// <summary>
	/// Steering angle in degrees about the B-to-C direction, from -20 to 20 on the slider. As with
	/// flex, only a changed value triggers a solve.
	/// </summary>
	private float steering
	{
		get {return _steering;}
		set
		{
	   if (value != _steering) 
	   {
            _steering = value;
            FourBarLinkageSimulator();
            }
		}
	}

	FourBarLinkage leftSideLinkage;
	FourBarLinkage rightSideLinkage;
	
	/// <summary>
	/// Pivot for the anti-roll bar. It stays at a fixed point and only turns about world z to track
	/// the left side's pivotA.
	/// </summary>
	Transform torisionPivot;
	
	/// <summary>
	/// Pixels the panel is raised: 0 is collapsed and 80 is expanded. ToggleGUIPosition compares
	/// against exactly these two values.
	/// </summary>
	float yOffset = 0;
	
	/// <summary>
	/// Each entry records a mesh's home pose against one pivot in Start and reapplies that pivot's
	/// motion every Update.
	/// </summary>
	List<RotateBodyAboutPivot> pivotObjects = new List<RotateBodyAboutPivot>();
	
	#endregion
	
	#region Class
	
	/// <summary>
	/// Closed loop A-B-C-D. Pivots A and D never change position: A is turned by the input angle, D
	/// turns as the closure requires, C is carried by D, and B carries the wheel hub and the
	/// steering.
	/// </summary>
	private class FourBarLinkage
	{
		#region Variables
		public Transform pivotA;
		public Transform pivotB;
		public Transform pivotC;
		public Transform pivotD;

        public Transform pivotWheel;

        // not transformed vectors
        Vector3 vAB;
        Vector3 vBC;
        Vector3 vCD;
        Vector3 vDA;

		/// <summary>
		/// Closure angles at the home pose. MoveLinkage turns D and B by the difference from these,
		/// so the starting geometry maps to zero rotation.
		/// </summary>
		private float homeThetaD;
		private float homeThetaB;

        float thetaA;
        float thetaB;
        float thetaC;
        float thetaD;
        #endregion

        public FourBarLinkage(Vector3 posA, Vector3 posB, Vector3 posC, Vector3 posD, Vector3 wheelPos)
        {

            pivotA = new GameObject("pivotA").transform;
            pivotA.position = posA;

            pivotB = new GameObject("pivotB").transform;
            pivotB.position = posB;

            pivotC = new GameObject("pivotC").transform;
            pivotC.position = posC;

            pivotD = new GameObject("pivotD").transform;
            pivotD.position = posD;

            pivotWheel = new GameObject("wheelHub").transform;
            // Parenting the hub to pivotB makes it follow B's position, tilt and steering, while
            // its own local spin from RotateWheels is kept.
            pivotWheel.parent = pivotB;
            pivotWheel.position = wheelPos;

            // These are world offsets at the home pose. Each pivot is a fresh root object with
            // identity rotation and unit scale, so they also work as local offsets:
            // pivotA.TransformPoint(vAB) returns B until A turns. vCD runs from D to C because it
            // is later applied from pivotD.
            vAB = pivotB.position - pivotA.position;
            vBC = pivotC.position - pivotB.position;
            vCD = pivotC.position - pivotD.position;
            vDA = pivotD.position - pivotA.position;

            // Runs while pivotB and pivotD are still at their home positions, which is what makes
            // these the home angles.
            CalculateThetas();
            homeThetaB = thetaB;
            homeThetaD = thetaD;
			
		}

        /// <summary>
        /// Draws the A-B, B-C and D-C links in the Scene view using each pivot's current frame.
        /// </summary>
        public void DrawDebug()
        {
            Debug.DrawLine(pivotA.position, pivotA.TransformPoint(vAB), Color.red);
            Debug.DrawLine(pivotB.position, pivotB.TransformPoint(vBC), Color.green);
            Debug.DrawLine(pivotD.position, pivotD.TransformPoint(vCD), Color.blue);
        }
		
		/// <summary>
		/// Solves the loop for an input angle at A, in degrees. Every rotation is set from home
		/// values instead of being added, so the pose depends only on the current arguments. For
		/// the mirrored side the axis sign flips, because that linkage is the left one reflected in
		/// z and the same flex must swing it the other way about x.
		/// </summary>
		public void MoveLinkage(float ang, float steeringAngle, bool mirrored)
		{
			float mirrorBy = 1;
			if (mirrored)
				mirrorBy = -1;
			
			pivotA.rotation = Quaternion.AngleAxis(ang, mirrorBy * Vector3.left);
			
			// B rides on A's rotated offset. D has not moved, so the new B-D distance is the only
			// input that changes for CalculateThetas.
			pivotB.position = pivotA.TransformPoint (vAB);
			
			CalculateThetas ();
			
			// D turns by how far its interior angle moved from home, converted from radians. C is
			// then placed at D's rotated offset, which closes the loop.
			pivotD.rotation = Quaternion.AngleAxis ((thetaD - homeThetaD) * Mathf.Rad2Deg, mirrorBy * Vector3.left);
			pivotC.position =  pivotD.TransformPoint(vCD);
			
			// B's orientation is rebuilt from the change in angle B minus ang, about the axis
			// opposite to A's. Because it is assigned, this also discards the previous call's
			// steering before the steering is applied again below.
			pivotB.rotation = Quaternion.AngleAxis((thetaB - homeThetaB) * Mathf.Rad2Deg - ang, mirrorBy * Vector3.right);
			
			// steering
			
			Vector3 axis = pivotB.TransformDirection(vBC);

            // Steering is composed onto B's freshly set rotation about the B-to-C direction, so
            // the hub under B turns with it. A steeringAngle of 0 leaves B unchanged.
            pivotB.rotation *= Quaternion.AngleAxis(steeringAngle, axis);
		}
		
		/// <summary>
		/// Interior angles of A-B-C-D in radians. The diagonal from D to B splits the loop into
		/// triangles ABD and BCD. Link lengths come from the fixed home vectors, so only the
		/// diagonal varies. If the links cannot close for the current B, an Acos argument leaves -1
		/// to 1 and the angles become NaN.
		/// </summary>
		private void CalculateThetas()
		{
			float dDB =  Vector3.Distance(pivotD.position, pivotB.position);
			
			// Law of cosines
			thetaA = Mathf.Acos( (vAB.sqrMagnitude + vDA.sqrMagnitude - dDB * dDB)/(2 * vAB.magnitude * vDA.magnitude ));
			
			thetaC = Mathf.Acos( (vBC.sqrMagnitude + vCD.sqrMagnitude - dDB * dDB)/(2 * vBC.magnitude * vCD.magnitude ));
			
			// law of sines to get 2 other angles
			thetaB = Mathf.Asin(vCD.magnitude * Mathf.Sin(thetaC) /dDB) + Mathf.Asin(vDA.magnitude * Mathf.Sin(thetaA) /dDB);
			
			// The interior angles of a simple quadrilateral sum to 2π, so D takes what remains.
			thetaD = 2 * Mathf.PI - thetaA - thetaB - thetaC;
		}
	}
	
	/// <summary>
	/// Makes a mesh move rigidly with a pivot. Construction time is the reference pose, so an
	/// instance must be built before its pivot moves.
	/// </summary>
	private class RotateBodyAboutPivot
	{
		#region Variables
		
		private Transform _myObject;
		private Transform _myPivot;
		
		/// <summary>
		/// Inverse of the pivot's home rotation. Multiplying the current rotation by it gives the
		/// rotation the pivot has gained since home.
		/// </summary>
		private Quaternion _pivotRotationalHome_inv;
		private Quaternion _myObjectRotationHome;
		
		// these vectors will be updated right away
		private Vector3 _vPO_pivot;
		private Vector3 _vPO_object;
		
		private Vector3 _myObjectHomePosition;
        private Vector3 _myPivotHomePosition;
		#endregion
		
		public RotateBodyAboutPivot(Transform myObject, Transform myPivot)
		{
			_myPivot = myPivot;
			_myObject = myObject;
			
			_pivotRotationalHome_inv = Quaternion.Inverse(myPivot.rotation);
			_myObjectRotationHome = myObject.rotation;

            _myObjectHomePosition = myObject.position;
            _myPivotHomePosition = myPivot.position;
			
			// The mesh's home position in the pivot's local frame. DoRotation maps it back through
			// the pivot's current frame.
			_vPO_pivot = myPivot.InverseTransformPoint(myObject.position);
			_vPO_object = myObject.InverseTransformPoint(myPivot.position);
		}
		
		/// <summary>
		/// Example: if the pivot has turned 10 degrees about x since home, the mesh takes its home
		/// rotation turned 10 degrees about x. It is then moved to where its pivot-relative offset
		/// now lands, so it orbits the pivot as if rigidly attached.
		/// </summary>
		public void DoRotation()
		{
			
			// get the global rotation for rotation about the pivot point
			Vector3 VTG = _myObject.TransformPoint(_vPO_object) - _myPivot.position;
			// Rotation gained since home. It is multiplied on the left so it acts in world space
			// on the mesh's home rotation.
			Quaternion RGT = _myPivot.rotation * _pivotRotationalHome_inv;
			
			// apply rotation
			_myObject.rotation = RGT * _myObjectRotationHome;
			
			Vector3 VDP = _myPivot.TransformPoint(_vPO_pivot );
			
			_myObject.position = VDP;
			
		}
		
	}
	#endregion

    /// <summary>
    /// Order matters: the linkages must exist at home, and the torsion pivot must be aimed, before
    /// the meshes that follow them are registered, because each registration records the current
    /// poses as home. Meshes are found by exact child name. A missing name makes FindChild return
    /// null, and the constructor then throws a NullReferenceException, which stops Start.
    /// </summary>
    private void Start()
    {
        // World coordinates used as-is, wherever this object sits. The order is A, B, C, D, then
        // the wheel hub.
        leftSideLinkage = new FourBarLinkage(new Vector3(4.1f, -0.323f, 1.347f),
                                             new Vector3(4.1f, -0.324f, 1.881f),
                                             new Vector3(4.1f, 0.546f, 1.977f),
                                             new Vector3(4.1f, 0.566f, 1.584f),
                                             new Vector3(4.109f, -0.084f, 2.13f));

        rightSideLinkage = new FourBarLinkage(new Vector3(4.1f, -0.323f, -0.953f),
                                              new Vector3(4.1f, -0.324f, -1.487f),
                                              new Vector3(4.1f, 0.546f, -1.582f),
                                              new Vector3(4.1f, 0.566f, -1.189f),
                                              new Vector3(4.109f, -0.084f, -1.882f));

        // Meshes on each side's pivotA swing directly with flex.
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("crank"), leftSideLinkage.pivotA));
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("center_screw02"), leftSideLinkage.pivotA));
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("center_screw03"), leftSideLinkage.pivotA));

        
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("crank02"), rightSideLinkage.pivotA ));
        pivotObjects.Add( new RotateBodyAboutPivot( transform.FindChild("center_screw07"), rightSideLinkage.pivotA));
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("center_screw04"), rightSideLinkage.pivotA ));

        // Meshes on pivotB follow the upright, steering included.
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("susp_pin01"), leftSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("pivot_arm 1"), leftSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("suspension_pin"), leftSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("pinion_strut 1"), leftSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("disc_cover"), leftSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("brake_caliper"), leftSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("brake_pads"), leftSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("brake_calipep_safe_screw01"), leftSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("caliper_mount_screws"), leftSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("brakes_cylinder"), leftSideLinkage.pivotB ));
		pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("center_screw"), leftSideLinkage.pivotB ));
		pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("center_screw01"), leftSideLinkage.pivotB ));


        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("susp_pin02"), rightSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("pivot_arm"), rightSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("suspension_pin 1"), rightSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("pinion_strut"), rightSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("disc_cover01"), rightSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("brake_caliper01"), rightSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("brake_pads01"), rightSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("brake_calipep_safe_screw02"), rightSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("caliper_mount_screws01"), rightSideLinkage.pivotB ));
        pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("brakes_cylinder01"), rightSideLinkage.pivotB ));
		pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("center_screw06"), rightSideLinkage.pivotB ));
		pivotObjects.Add(new RotateBodyAboutPivot( transform.FindChild("center_screw05"), rightSideLinkage.pivotB ));


        // Meshes on pivotD follow the other arm of the loop.
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("crank01"), leftSideLinkage.pivotD));

        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("crank03"), rightSideLinkage.pivotD));


        // rotate the wheel
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("tire10"), leftSideLinkage.pivotWheel));
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("rim11"), leftSideLinkage.pivotWheel));
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("wheel_disc"), leftSideLinkage.pivotWheel));
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("wheel_bolts"), leftSideLinkage.pivotWheel));


        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("tire12"), rightSideLinkage.pivotWheel));
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("rim14"), rightSideLinkage.pivotWheel));
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("wheel_disc01"), rightSideLinkage.pivotWheel));
        pivotObjects.Add(new RotateBodyAboutPivot(transform.FindChild("wheel_bolts01"), rightSideLinkage.pivotWheel));





        // Aimed before the anti-roll bar is registered, so the aimed rotation becomes the bar's
        // home.
        torisionPivot = new GameObject("torisionalPivot").transform;
		
		torisionPivot.position = new Vector3(3.644f, -0.133f, 1.874f);
		
		// The point is fixed in pivotA's frame, so it swings with the left arm. Forcing its z to
		// the pivot's z keeps the look direction in the x-y plane, and with world forward as the
		// up hint the pivot only turns about z.
		Vector3 point = leftSideLinkage.pivotA.TransformPoint(new Vector3(0.028f, 0.07f, 0.527f));
		point.z = torisionPivot.position.z;
		
		torisionPivot.LookAt(point, Vector3.forward);
		
		pivotObjects.Add (new RotateBodyAboutPivot ( transform.FindChild ("anti_role_bar"), torisionPivot ) ); 
    }


    /// <summary>
    /// Spins both hubs about their local z. Scaling by deltaTime makes the speed frame-rate
    /// independent: at 60 fps each frame adds 1 degree.
    /// </summary>
    void RotateWheels()
    {
        if (!rotateWheels)
            return;

        float rotateBy = 60 * Time.deltaTime;
        leftSideLinkage.pivotWheel.Rotate(Vector3.forward, rotateBy, Space.Self);
        rightSideLinkage.pivotWheel.Rotate(Vector3.forward, rotateBy, Space.Self);
    }

	/// <summary>
	/// Called from the flex and steering setters. It aims the torsion pivot exactly as Start does,
	/// so at flex 0 the anti-roll bar sits at its home pose.
	/// </summary>
	void FourBarLinkageSimulator()
	{
		leftSideLinkage.MoveLinkage(_flex, _steering, false );
		rightSideLinkage.MoveLinkage(_flex, _steering, true );
		
		Vector3 point = leftSideLinkage.pivotA.TransformPoint(new Vector3(0.028f, 0.07f, 0.527f));
		point.z = torisionPivot.position.z;
		
		torisionPivot.LookAt(point, Vector3.forward);
	}
	
	/// <summary>
	/// Runs every Update whether or not anything changed. Wheel spin and linkage solves reach the
	/// meshes only here.
	/// </summary>
	void PivotObjects()
	{
		foreach (RotateBodyAboutPivot pObj in pivotObjects) 
			pObj.DoRotation();

	}
	
	
	/// <summary>
	/// Starts a slide only when the panel is resting at exactly 0 or 80, so clicks made during a
	/// slide are ignored.
	/// </summary>
	private void ToggleGUIPosition()
	{
		if (yOffset == 0)
		{
			StartCoroutine( SlideGUI(80f) );
		}
		else if (yOffset == 80)
		{
			StartCoroutine( SlideGUI(0f) );
		}
	}
	
	/// <summary>
	/// Eases yOffset over 0.5 seconds. Time advances after the yield, so the first frame uses t =
	/// 0. The loop ends before the curve reaches 1, so the final write snaps to the exact target
	/// that ToggleGUIPosition checks for.
	/// </summary>
	private IEnumerator SlideGUI(float finalPos)
	{
		float startPos = yOffset;
		float duration = 0.5f;
		float passedTime = 0f;
		AnimationCurve ac = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        while (passedTime < duration)
		{
			float val = ac.Evaluate(passedTime/duration);
			
			yOffset = Mathf.Lerp (startPos, finalPos, val);
			
			yield return null;
			passedTime += Time.deltaTime;
		}
		yOffset = finalPos;
	}
	
	/// <summary>
	/// Takes a single number as the target flex, such as 3.5. Null, empty or unparsable text leaves
	/// everything unchanged.
	/// </summary>
	private void ApplyVariablesFromPresentationSlide(string varaiblesToApply)
	{
		if (string.IsNullOrEmpty(varaiblesToApply))
			return;
		
		float _finalFlex;
		if (!float.TryParse(varaiblesToApply, out _finalFlex))
			return;


        StartCoroutine(AdjustFlex(_finalFlex));
	}
	
	private void DrawSuspensionInterface()
	{
		
		GUI.skin = skin;
		
		Vector2 boxSize = new Vector2(260.0f, 123.0f);
		// Anchored to the bottom-right corner. Collapsed, only the top 35 pixels of the 123-pixel
		// box show; expanded by 80, 115 show. On a 1080-pixel-high screen the top sits at 1045 or
		// at 965.
		Vector2 boxPosition = new Vector2 (Screen.width, Screen.height) - new Vector2(253f, 35f + yOffset);
		
		Rect lWindowRect = new Rect(boxPosition.x, boxPosition.y, boxSize.x, boxSize.y);
		GUILayout.BeginArea(lWindowRect, string.Empty, "Box");
		{
			if (GUILayout.Button("Suspension","Title"))
			{
				ToggleGUIPosition();
			}
			
			GUILayout.Label("Flex");
			// Assigning through the property is what triggers the solve. The range is -6 to 6
			// degrees of pivotA rotation.
			flex = GUILayout.HorizontalSlider(flex, -6f, 6f);
			GUILayout.Label("Steering");
			steering = GUILayout.HorizontalSlider(steering, -20f, 20f);
			GUILayout.FlexibleSpace();
		}
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Eases flex from its current value to the target over 0.5 seconds. Each frame's write goes
	/// through the property, so every changed frame solves the linkage, and the final write lands
	/// exactly on the target.
	/// </summary>
	private IEnumerator AdjustFlex(float finalFlex)
	{
		float startFlex = flex;
		float duration = 0.5f;
		float passedTime = 0f;
		AnimationCurve ac = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        while (passedTime < duration)
		{
			float val = ac.Evaluate(passedTime/duration);

            flex = Mathf.Lerp(startFlex, finalFlex, val);
			
			yield return null;
			passedTime += Time.deltaTime;
		}
		
		//set the final variables to their final values
		flex = finalFlex;
	}
	
	
	#region Unity Calls
	/// <summary>
	/// RotateWheels runs before PivotObjects so this frame's spin reaches the wheel meshes in the
	/// same frame.
	/// </summary>
	void Update () 
	{
        RotateWheels();

        PivotObjects();
		
	}
	
	/// <summary>
	/// OnGUI can run several times per frame. The slider writes solve only when their values
	/// change.
	/// </summary>
	void OnGUI()
	{
		DrawSuspensionInterface();
	}

    #endregion
    
	
}
