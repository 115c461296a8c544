/*
 * Serializable record of a slide's audio clips, each stored under a generated unique file name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

[Serializable]
public class SlideMediaData
{
	public int dataVersion;
	
	public List<AudioMedia> audioClips = new List<AudioMedia>();
	
	[Serializable]
	public class AudioMedia
	{
		public bool hasBeenSaved;
		
		/// <summary>
		/// Both constructors replace this value with a fresh NewGuid.
		/// </summary>
		public Guid guid = new Guid();
		public string fileExtension = string.Empty;
		public string originalFilePath = string.Empty;
		
		public AudioMedia()
		{
			this.guid = System.Guid.NewGuid();
		}
		public AudioMedia(string filePath)
		{
			this.originalFilePath = filePath;
			// Path.GetExtension keeps the leading dot, for example ".wav", and gives an empty
			// string when the path has no extension.
			this.fileExtension = Path.GetExtension( filePath );
			this.guid = System.Guid.NewGuid();
			this.hasBeenSaved = false;
		}
		public string GetGuidFilename()
		{
			// The name is unique per instance, so two clips with the same source path still get
			// different file names.
			return this.guid.ToString() + this.fileExtension;
		}
	}
}
