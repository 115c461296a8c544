/*
 * Serializable metadata record for an image series, holding an index range, a distance, a folder
 * name and plane placement. Plane scale, position and rotation are stored as strings so they
 * serialize as text. They are exposed through Vector3 and Quaternion properties, excluded from
 * XML, that convert with the shared Utilities helpers.
 */
using UnityEngine;
using System;
using PelteTo;

namespace MelreVan
{
	[Serializable()]
	public class MelreVanMeta
	{
		public Guid guid;
		public int minIndex = 0;
		public int dataVersion = 0; 

		public string dicomFileNameWithWildcard = string.Empty; 
		public int maxIndex = 1;
		public float maxDistance = 1.0f;
		public string localFolderName = string.Empty;
		
		/// <summary>
		/// Excluded from XML, so after deserialization it stays empty unless it is set afterwards.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore] public string pathToData  = string.Empty; 
		
		public string planeScaleString = string.Empty;
		public string initialPlanePositionString = string.Empty;
		public string planeRotationString = string.Empty; 
		
		[System.Xml.Serialization.XmlIgnore] public Vector3 planeScale
		{
			get
			{
				// An empty string yields a default: unit scale here, zero position and identity
				// rotation below. An absent element therefore still gives a usable plane.
				if (string.IsNullOrEmpty(planeScaleString))
				{
					return Vector3.one; 
				}
				else
					return Utilities.StringToVector (planeScaleString); 
			}
			set
			{
				// Setting stores only the string form; the getter parses that string again on
				// every read.
				planeScaleString = Utilities.VectorToString(value); 
			}
		}
		
		[System.Xml.Serialization.XmlIgnore] public Vector3 initialPlanePosition
		{
			get
			{
				if (string.IsNullOrEmpty(initialPlanePositionString))
				{
					return Vector3.zero; 
				}
				else
					return Utilities.StringToVector (initialPlanePositionString); 
			}
			set
			{
				initialPlanePositionString = Utilities.VectorToString(value); 
			}
		}
		
		[System.Xml.Serialization.XmlIgnore] public Quaternion planeRotation
		{
			get
			{
				if (string.IsNullOrEmpty(planeRotationString))
				{
					return Quaternion.identity; 
				}
				else
					return Utilities.StringToQuat (planeRotationString); 
			}
			set
			{
				planeRotationString = Utilities.QuatToString(value); 
			}
		}
	}
}
