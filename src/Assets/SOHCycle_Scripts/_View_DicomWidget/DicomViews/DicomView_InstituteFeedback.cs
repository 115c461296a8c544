/*
 * Fills a label with three header values read from the loaded image through GetTagString,
 * refreshing on each image event. The label is cleared when nothing is loaded.
 */
using UnityEngine;
using System;

using MelreVan;

public class DicomView_InstituteFeedback : MonoBehaviour
{

	UILabel _myLabel;

	void UpdateUI()
	{
		if ( DicomController.use.hasDicom )
		{
			string institution = string.Empty;
			DicomController.use.GetTagString("00080080", out institution);

			string person = string.Empty;
			DicomController.use.GetTagString("00080090", out person);

			string dateStr = string.Empty;
			DicomController.use.GetTagString("00080020", out dateStr);
			string niceDate = ConvertToDate(dateStr);
			
			string final = string.Format("Institute: {0}\nPhysician: {1}\nDate: {2}"
				,	institution, person, niceDate
				);
			_myLabel.text = final;
		}
		else
		{
			_myLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Inserts dashes after the fourth and sixth characters, so an eight-digit yyyyMMdd value
	/// becomes yyyy-MM-dd before parsing and is shown as MM/dd/yy. Shorter input or a failed parse
	/// gives an empty string.
	/// </summary>
	string ConvertToDate( string str )
	{
		if ( str == null || str.Length < 7 ) return string.Empty;

		string newStr = str.Insert(4, "-");
		newStr = newStr.Insert(7, "-");

		DateTime t;
		if ( DateTime.TryParse(newStr, out t) )
		{
			return t.ToString("MM/dd/yy");
		}

		return string.Empty;
	}

	void Start()
	{
		_myLabel = GetComponent<UILabel>();
		DicomController.use.OnImageUpdate += UpdateUI;
		UpdateUI();
	}
	
	void OnDestroy()
	{
		DicomController.use.OnImageUpdate -= UpdateUI;
	}
	

}
