/*
 * Serializable news feed model: a News object holds the list of NewsData entries that NewsWindow
 * deserializes from XML.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class News  
{
	public List<NewsData> newsItems = new List<NewsData>();

}


[Serializable]
public class NewsData
{
	public string title;
	public string messagePreview;
	public string message;
	public string externalUrl;

}
