/*
 * Fills a label with four header values from the loaded image, labelled name, sex, ID and
 * birthdate, refreshing on each image event. The label is cleared when nothing is loaded.
 */
using UnityEngine;
using System;

using MelreVan;

public class DicomView_PatientInfoFeedback : MonoBehaviour
{
	UILabel _myLabel;
	
	void UpdateUI()
	{
		if ( DicomController.use.hasDicom )
		{
			string name = string.Empty;
			DicomController.use.GetTagString("00100010", out name);
			
			string sex = string.Empty;
			DicomController.use.GetTagString("00100040", out sex);

			string id = string.Empty;
			DicomController.use.GetTagString("00100020", out id);

			string birthdateStr = string.Empty;
			DicomController.use.GetTagString("00100030", out birthdateStr);
			string niceBirthdate = ConvertToDate(birthdateStr);

			string final = string.Format("Name: {0}\nSex: {1}\nID: {2}\nBirthdate: {3}"
			                             , name, sex, id, niceBirthdate);
			
			_myLabel.text = final;
		}
		else
		{
			_myLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Inserts dashes after the fourth and sixth characters to turn yyyyMMdd into a parseable
	/// yyyy-MM-dd, then prints it as MM/dd/yy. Input shorter than seven characters, or a failed
	/// parse, gives an empty string.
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
