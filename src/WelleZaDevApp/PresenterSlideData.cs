/*
 * Holds the serialisable form of a slide (PresenterSlideData_v1) and a legacy shape
 * (PresenterSlideData) that is kept only as an obsolete type. PresenterSlide reads it through
 * myData and builds it through the constructor that takes a slide. PresenterController creates it
 * for new slides and converts its legacy assemblySlide and quiz fields into modes. The colour is
 * written to XML as a string through colorString.
 */
using System;
using UnityEngine;

using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using PelteTo;

[System.Serializable]
public class PresenterSlideData_v1
{
	public int dataVersion;
	
	/// <summary>
	/// Sets the slide's position in the grid when applied through PresenterSlide.myData.
	/// </summary>
	public int index;
	
	public ObvoRa.PresenterSlide.Mode mode;	// This is for globial selection between modes and is being used in place of "assemblySide"
	[Obsolete("assemblySlide is obolete, use Mode instead")]
	public bool assemblySlide;						// This litterly means "Is this an assembly slide", which was the only mode we had.
	/// <summary>
	/// Its quizData is read by PresenterController as legacy label-match data.
	/// </summary>
	public AnatomyState slideState = new AnatomyState();
	
	public float speed = 0.5f;
	/// <summary>
	/// Not serialised directly. colorString writes it under the "color" element instead.
	/// </summary>
	[XmlIgnore()]
	public Color color = Color.white;
	public string title = string.Empty;
	public string interactionVaraibles = string.Empty;
	public string slideText = string.Empty;
	public string slideUrl = string.Empty;
	
#region Mode Data
	public ObjectPickModeData pickModeData = new ObjectPickModeData();
	public MultipleChoiceModeData multiChoiceModeData = new MultipleChoiceModeData();
	public LabelMatchModeData labelMatchModeData = new LabelMatchModeData();
	public AssemblyModeData assemblyModeData = new AssemblyModeData();
#endregion
	
	public SlideMediaData slideMediaData = new SlideMediaData();
	
	public bool labelsAreEnabled = true;
	
	/// <summary>
	/// Each new instance gets a fresh guid unless one is assigned.
	/// </summary>
	public Guid guid = Guid.NewGuid();
	
	[Obsolete("ID is obolete, use guid instead")]
	public int id = -1;
	
	[XmlElement("color")]
	public string colorString
	{
		get { return Utilities.ColorToString(color); }
		set { color = Utilities.StringToColor(value); }
	}
	
	public PresenterSlideData_v1()
	{
	}
	
	public PresenterSlideData_v1(ObvoRa.PresenterSlide slide)
	{
		speed = slide.slideSpeed;
		color = slide.color;
		title = slide.title;
		interactionVaraibles = slide.interactionVaraibles;
		guid = slide.guid;
		// The slide's state object is assigned, not copied.
		slideState = slide.myState;
		index = slide.index;
		mode = slide.mode;
		slideText = slide.text;
		slideUrl = slide.url;
		pickModeData = slide.pickModeData;
		multiChoiceModeData = slide.multiChoiceModeData;
		labelMatchModeData = slide.labelMatchModeData;
		assemblyModeData = slide.assemblyModeData;
		slideMediaData = slide.slideMediaData;
		labelsAreEnabled = slide.labelsAreEnabled;
	}
	
	public void SetDataToCurrentState()
	{
		slideState = AnatomyState.Current();
	}
	
	/// <summary>
	/// Unlike the constructor, this calls slideState.Copy(). Guid and assemblySlide are not set, so
	/// the result keeps the fresh guid from the field initializer and the default flag.
	/// </summary>
	public PresenterSlideData_v1 Copy()
	{
		PresenterSlideData_v1 returnValue = new PresenterSlideData_v1();
		
		returnValue.speed = speed;
		returnValue.color = color;
		returnValue.index = index;
		returnValue.title = title; 
		returnValue.interactionVaraibles = interactionVaraibles;
		returnValue.id = id;
		returnValue.mode = mode;
		returnValue.slideText = slideText;
		returnValue.slideUrl = slideUrl;
		returnValue.pickModeData = pickModeData;
		returnValue.multiChoiceModeData = multiChoiceModeData;
		returnValue.labelMatchModeData = labelMatchModeData;
		returnValue.assemblyModeData = assemblyModeData;
		returnValue.labelsAreEnabled = labelsAreEnabled;
		returnValue.slideMediaData = slideMediaData;
		
		returnValue.slideState = slideState.Copy();
		
		return returnValue;
	}
}

[Obsolete("This class is obsolete; use PresenterSlideData_v1 instead")]
public class PresenterSlideData
{
    public CameraRootData        camData;
    public AnatomyRootData       anatomyRootData;
    public int                   index;
    public List<PositionAndOrientationData> posAndOris = new List<PositionAndOrientationData>();
    public List<CalloutData>     callouts           = new List<CalloutData>();
    public List<LabelData>       labels             = new List<LabelData>();
    public List<AppearanceData>  appearances        = new List<AppearanceData>();
    public List<LandmarkData>    landmarks          = new List<LandmarkData>();
    public List<NoteData>        notes              = new List<NoteData>();
	
	public float                 speed              = 0.5f;
    public UnityEngine.Color     color              = UnityEngine.Color.white;
    public string                title              = string.Empty;
    public int                   id                 = -1;
}
