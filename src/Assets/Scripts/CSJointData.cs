/*
 * Plain data for one saved joint and its sub-joints. ApplyData reads the position and quaternion
 * strings only for reference joints, and the DH fields only for the others.
 */
using System.Collections.Generic;
using PelteTo;
using Google2u;

public class CSJointData 
{
	public string myName;
	public bool isReferenceJoint;
	public CSJoint.JointType jointType;
	
	public float dh_A,dh_Alpha,dh_Theta,dh_D;
	
	public List<CSJointData> subJoints = new List<CSJointData>();
	public List<string> myObjects = new List<string>();
	
	public string position = string.Empty;
	public string quaternion = string.Empty;
}
