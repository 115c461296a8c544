/*
 * Positions a joint object from Denavit–Hartenberg parameters plus a variable displacement, and
 * saves or rebuilds a whole joint tree as CSJointData. Awake reads a, d, alpha and theta from the
 * local transform. Setting myDisplacement recomputes the local pose through DHTransform and
 * UpdateDisplacement. GetMyData and ApplyData recurse through sub-joints and store attached
 * objects by name.
 */
using UnityEngine;
using System.Collections.Generic;
using mxml;
using System.Xml.Serialization;
using PelteTo;
using Google2u;

public class CSJoint : MonoBehaviour 
{
	public enum JointType
	{
		translation,
		rotation
	}
	public JointType jointType;
	
	public bool isReferenceJoint;
	
	public List<Transform> myObjects = new List<Transform>();
	public List<CSJoint> subJoints = new List<CSJoint>();
	
	#region Protected Variables
	float _myDisplacement=0;
	#endregion
	
	#region Public Interfaces
	/// <summary>
	/// Recomputes the pose only when the value actually changes.
	/// </summary>
	public float myDisplacement
	{
		get {return _myDisplacement;}
		set
		{
			if (_myDisplacement!=value)
			{
				_myDisplacement = value;
				UpdateDisplacement();
			}
		}
	}
	#endregion
	
	public CSJointData GetMyData()
	{
		CSJointData data = new CSJointData();
		data.myName = this.gameObject.name;
		data.jointType = jointType;
		data.isReferenceJoint = isReferenceJoint;
		data.position = PelteTo.Utilities.VectorToString(transform.position);
		data.quaternion = PelteTo.Utilities.QuatToString(transform.rotation);

		data.dh_A = transform.localPosition.x;
		data.dh_D = transform.localPosition.z;
		data.dh_Alpha = transform.localRotation.eulerAngles.x;
		data.dh_Theta = transform.localRotation.eulerAngles.z;
		
		// Children that have a CSJoint are saved recursively; any other child is stored by name
		// only.
		foreach(Transform child in transform)
		{
			CSJoint cj = child.gameObject.GetComponent<CSJoint>();
			if (cj!=null)
			{
				data.subJoints.Add(cj.GetMyData());
			}
			else
			{
				data.myObjects.Add(child.gameObject.name);
			}
		}
		
		return data;
	}
	
	public void ApplyData(CSJointData myData)
	{
		gameObject.name = myData.myName;
		jointType = myData.jointType;
		isReferenceJoint = myData.isReferenceJoint;
		
		// Reference joints take their world position and rotation from the strings; other joints
		// rebuild their local pose from the DH fields.
		if (myData.isReferenceJoint)
		{
			transform.position = PelteTo.Utilities.StringToVector(myData.position);
			transform.rotation = PelteTo.Utilities.StringToQuat(myData.quaternion);
		}
		else
		{
			alpha = myData.dh_Alpha;
			a = myData.dh_A;
			d = myData.dh_D;
			theta = myData.dh_Theta;
			UpdateDisplacement();
		}
		
		Transform root = transform.root;
		
		foreach(string str in myData.myObjects)
		{
			// Objects are looked up by name under the scene root and reparented to this joint;
			// names that are not found are logged and skipped.
			Transform t = root.FindChild(str);
			if ( t == null)
			{
				Debug.Log ("Could not find child for mechanism: "+str);
				continue;
			}
			myObjects.Add(t);
			t.parent = transform;
		}
		
		foreach(CSJointData data in myData.subJoints)
		{
			// AddComponent runs Awake on the new object at once, and ApplyData then overwrites its
			// name and parameters.
			GameObject subJointObj = new GameObject("new joint");
			subJointObj.transform.parent = transform;
			CSJoint sj = subJointObj.AddComponent<CSJoint>();
			sj.ApplyData(data);
		}
	}
	
	void Awake()
	{
		// DH Stuff
		a = transform.localPosition.x;
		d = transform.localPosition.z;
		
		alpha = transform.localRotation.eulerAngles.x;
		theta = transform.localRotation.eulerAngles.z;
	}
	
	#region Denavit Hartenberg
	float alpha,a,theta,d;
	
	Matrix4x4 DHTransform()
	{
		Matrix4x4 T = new Matrix4x4();
		
		float myTheta = theta;
		float myD = d;
		
		// Rotation joints add the displacement to theta; translation joints add it to d.
		if (jointType == JointType.rotation)
			myTheta += myDisplacement;
		else
			myD += myDisplacement;
		
		T.m00 = Mathf.Cos(myTheta*Mathf.Deg2Rad);
		T.m01 = -Mathf.Sin(myTheta*Mathf.Deg2Rad)*Mathf.Cos(alpha*Mathf.Deg2Rad);
		T.m02 = Mathf.Sin(myTheta*Mathf.Deg2Rad)*Mathf.Sin(alpha*Mathf.Deg2Rad);
		T.m03 = a*Mathf.Cos (myTheta*Mathf.Deg2Rad);
		
		T.m10 = Mathf.Sin(myTheta*Mathf.Deg2Rad);
		T.m11 = Mathf.Cos(myTheta*Mathf.Deg2Rad)*Mathf.Cos(alpha*Mathf.Deg2Rad);
		T.m12 = -Mathf.Cos(myTheta*Mathf.Deg2Rad)*Mathf.Sin(alpha*Mathf.Deg2Rad);
		T.m13 = a*Mathf.Sin(myTheta*Mathf.Deg2Rad);

		T.m20 = 0;
		T.m21 = Mathf.Sin(alpha*Mathf.Deg2Rad);
		T.m22 = Mathf.Cos(alpha*Mathf.Deg2Rad);
		T.m23 = myD;

		T.m30 = 0;
		T.m31 = 0;
		T.m32 = 0;
		T.m33 = 1;

		return T;
	}

	void UpdateDisplacement()
	{
		if (isReferenceJoint)
		{
			// not yet
		}
		else
		{			
			Matrix4x4 T = DHTransform();
			// Column 3 holds a·cos θ, a·sin θ and d, the joint's offset from its parent.
			transform.localPosition = T.GetColumn(3);
			
			Quaternion q;
			// Converts the rotation part to a quaternion, taking magnitudes from the diagonal and
			// signs from the off-diagonal differences. For theta 90 and alpha 0, w and z are both
			// about 0.707 and x and y are 0, which is a 90-degree turn about z.
			q.w = Mathf.Sqrt( Mathf.Max( 0, 1 + T[0,0] + T[1,1] + T[2,2] ) ) / 2; 
		    q.x = Mathf.Sqrt( Mathf.Max( 0, 1 + T[0,0] - T[1,1] - T[2,2] ) ) / 2; 
		    q.y = Mathf.Sqrt( Mathf.Max( 0, 1 - T[0,0] + T[1,1] - T[2,2] ) ) / 2; 
		    q.z = Mathf.Sqrt( Mathf.Max( 0, 1 - T[0,0] - T[1,1] + T[2,2] ) ) / 2; 
		    q.x *= Mathf.Sign( q.x * ( T[2,1] - T[1,2] ) );
		    q.y *= Mathf.Sign( q.y * ( T[0,2] - T[2,0] ) );
		    q.z *= Mathf.Sign( q.z * ( T[1,0] - T[0,1] ) );
			
			transform.localRotation = q;
		}
	}
	#endregion
}
