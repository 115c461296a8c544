/*
 * Plain data that pairs button text, empty by default, with landmark data.
 */
using UnityEngine;
using PelteTo;

public class QuizData
{
	public string buttonText = string.Empty;
	public LandmarkData landmarkData;
}
