/*
 * Holds a snapshot of the viewer's display values, with a copy constructor and a comparison. The
 * copy shares the same melreVanMeta reference.
 */
using UnityEngine;
using System;

namespace MelreVan
{
	[Serializable]
	public class DicomStateData
	{
		public bool dicomIsShown;
		public MelreVanMeta melreVanMeta;
		public int slice;
		public float contrast;
		public float luminance;
		
		public DicomStateData() {}
		public DicomStateData( DicomStateData copy )
		{
			dicomIsShown = copy.dicomIsShown;
			melreVanMeta = copy.melreVanMeta;
			slice = copy.slice;
			contrast = copy.contrast;
			luminance = copy.luminance;
		}

		public bool Compare( DicomStateData compareTo )
		{
			if ( dicomIsShown != compareTo.dicomIsShown ) return false;
	
			// When neither state is shown, the other fields are ignored, so two hidden states
			// compare equal whatever their slice, contrast or luminance.
			if ( dicomIsShown )
			{
				if ( slice != compareTo.slice ) return false;
				if ( contrast != compareTo.contrast ) return false;
				if ( luminance != compareTo.luminance ) return false;
				if ( !object.Equals(melreVanMeta.guid, compareTo.melreVanMeta.guid) ) return false;
			}
	
			return true;
		}
	}
}
