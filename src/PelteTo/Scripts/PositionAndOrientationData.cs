/*
 * Serializable pose record: a scene object ID with a local position and rotation. XML
 * serialization skips the Vector3 and Quaternion fields and writes them as "position" and
 * "rotation" string elements through the Utilities converters. Compare judges only the pose and
 * ignores the IDs.
 */
using UnityEngine;
using PelteTo;

using System.Xml.Serialization;

[System.Serializable]
	public class PositionAndOrientationData
	{
        [XmlIgnore]
        private GameObject _objectGO = null;

		[XmlIgnore]
        public Vector3 position;
        [XmlIgnore]
        public Quaternion rotation;

		public string objectID = string.Empty;
        [System.Obsolete("Use Object ID Instead")]
		public int frameNumber = -1;

        [XmlIgnore]
        public GameObject objectGO
        {
            // Resolves the GameObject from the ID on first use and caches it. A failed lookup is
            // not cached, so it is retried on every read.
            get 
            {
				if (_objectGO != null)
				{
                    return _objectGO;
				}
                _objectGO = SceneObjectController.use.GetGOByID(objectID);
                return _objectGO;
            }
        }
       
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create instances when reading.
		/// </summary>
		public PositionAndOrientationData ()
		{
	
		}
		
		public PositionAndOrientationData(string id, Transform t)
		{
			objectID = id;
			SetFromTransform(t);
		}

        public PositionAndOrientationData(string id, Vector3 pos, Quaternion quat)
        {
            objectID = id;
            position = pos;
            rotation = quat;
        }

        [XmlElement("position")]
        public string positionXml
        {
            get { return Utilities.VectorToString(position); }
            set { position = Utilities.StringToVector(value); }
        }
        [XmlElement("rotation")]
        public string rotationXml
        {
            get { return Utilities.QuatToString(rotation); }
            set { rotation = Utilities.StringToQuat(value); }
        }

        public void SetFromTransform(Transform t)
        {
            position = t.localPosition;
            rotation = t.localRotation;
        }

        /// <summary>
        /// The copy keeps the ID and pose. frameNumber goes back to -1, and the cached GameObject
        /// is not carried over.
        /// </summary>
        public PositionAndOrientationData Copy()
        {
            return new PositionAndOrientationData(objectID, position, rotation);
        }

        public bool Compare(PositionAndOrientationData compareTo)
        {
            // Mathf.Approximately against 0 allows only a few multiples of float.Epsilon, so even
            // a 0.001-unit offset or a tiny angle makes the poses unequal.
            float pos = Vector3.Distance(compareTo.position, position);
            if (!Mathf.Approximately(pos, 0f)) { return false; }

            float rot = Quaternion.Angle(compareTo.rotation, rotation);
            if (!Mathf.Approximately(rot, 0f)) { return false; }

            return true;
        }

	}
