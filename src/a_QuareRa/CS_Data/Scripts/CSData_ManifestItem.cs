/*
 * Describes one data item in a manifest: its name, version pair, public flag, title, description
 * and category texts with their frame numbers, model name and tags. The thumbnail texture and
 * background color are held privately and exposed as strings, so they can be stored as text.
 * MakeKeywordList fills a private list from the category, the title and the tags. GetKeywords and
 * HadKeyword read only that list, so it must be built first.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using PelteTo;

public class CSData_ManifestItem {
	
	public CSData_ManifestItem(){}

	public string dataName;
	public int majorVersion;
	public int minorVersion;
	public bool isPublic;
	
	public string title;
	public int titleTranslationFrame;

	public string disc;
	public int discTranslationFrame;

	public string catagory;
	public int catagoryTranslationFrame;

	public string modelName;

    public string tagList;

    private string _filename = string.Empty;
	public string filename{
		get{
			// The getter always rebuilds the name from the version fields, so a value passed to
			// the setter is overwritten on the next read. For example, dataName "heart" with major
			// 2 and minor 1 gives "heart.2.1".
			_filename = dataName + "." + majorVersion.ToString() + "." +minorVersion.ToString();
			return _filename;
		}
		set{
			_filename = value;
		}
	}

	private Texture2D thumbnail;
	private string _thumbString = string.Empty;
	public string thumbString{
		get{
            if (thumbnail == null)
            {
                _thumbString = string.Empty;
            }
            else
            {
                // Encodes the current texture on each read; with no thumbnail the result is an
                // empty string.
                _thumbString = Utilities.TextureToString( thumbnail );
            }
			
			return _thumbString;
		}
		set{
			_thumbString = value;
			// An empty string removes the thumbnail. A null value throws here, when Length is
			// read.
			if( _thumbString.Length > 0 ){
                thumbnail = Utilities.StringToTexture( _thumbString );
            }
            else
            {
                thumbnail = null;
            }
				
		}
	}

	private Color thumbColor;
	private string _thumbColorString = string.Empty;
	public string thumbColorString{
		get{
			// Read through Utilities. The setter below parses with this class's own StringToColor:
			// four comma-separated floats r,g,b,a, or white for an empty string.
			_thumbColorString = Utilities.ColorToString( thumbColor );
			return _thumbColorString;
		}
		set{
			_thumbColorString = value;
			if( _thumbColorString.Length > 0 ){
				thumbColor = StringToColor( _thumbColorString );
			}
			else{
				thumbColor = Color.white;
			}
		}
	}

    private List<string> myKeyWordList = new List<string>();

	public Texture2D GetMyThumbnail()
	{
		return thumbnail;
	}
	
	
	/// <summary>
	/// The 128x128 texture is created only when none exists. The pixels array must match the
	/// texture's width times height, which is 16384 for one made here. Apply uploads the new
	/// pixels.
	/// </summary>
	public void SetMyThumbnail( Color[] pixels, Color thumbBGColor )
	{
		if( thumbnail == null ){
			thumbnail = new Texture2D( 128, 128 );
        }
			
		thumbnail.SetPixels( pixels );
		thumbnail.Apply();
		thumbColor = thumbBGColor;
	}
	
	public Color GetMyColor()
	{
		return thumbColor;
	}


	public string[] GetKeywords()
	{
		return myKeyWordList.ToArray();
	}


	/// <summary>
	/// title and tagList must be non-null, or Split throws. The category and the full title are
	/// added unchanged, and then each lowercased word that is neither a skip word nor already
	/// present. For example, category "Organs", title "The Heart" and tags "cardiac heart" give
	/// Organs, The Heart, heart, cardiac.
	/// </summary>
	public void MakeKeywordList()
	{
		List<string> skipwords = PopulateSkipWords();

		// Clear old
		myKeyWordList.Clear();

		// first add the full catagory
		myKeyWordList.Add(catagory);

		// Add the full title
		myKeyWordList.Add( title );
		
		// then add the parsed out words
		string[] titleWords = title.Split( ' ' );
		foreach( string aWord in titleWords )
		{
			string lowerCaseWord = aWord.ToLower();
			if( !myKeyWordList.Contains( lowerCaseWord ) && !skipwords.Contains( lowerCaseWord ) ){
				myKeyWordList.Add( lowerCaseWord );
			}
		}

		// then add the stuff from the tag fields
		string[] tagListWords = tagList.Split(' ');
		foreach( string aWord in tagListWords )
		{
			string lowerCaseWord = aWord.ToLower();
			if( !myKeyWordList.Contains( lowerCaseWord ) && !skipwords.Contains( lowerCaseWord ) ){
				myKeyWordList.Add( lowerCaseWord );
			}
		}
	}
	

	/// <summary>
	/// Exact, case-sensitive match against the built list; returns false before MakeKeywordList has
	/// run.
	/// </summary>
	public bool HadKeyword( string keyword )
	{
		return myKeyWordList.Contains( keyword );
	}


	private List<string> PopulateSkipWords()
	{
		List<string> skipList = new List<string>();
		skipList.Add( "and" );
		skipList.Add( "of" );
		skipList.Add( "the" );
		skipList.Add( "is" );
		skipList.Add( "an" );
		skipList.Add( "a" );
		// The empty entry drops the blank tokens that Split yields for repeated spaces.
		skipList.Add( "" );

		return skipList;
	}
	
	private string ColorToString( Color color )
	{
		string sr = color.r.ToString();
		sr += ",";
		sr += color.g.ToString();
		sr += ",";
		sr += color.b.ToString();
		sr += ",";
		sr += color.a.ToString();
		return sr;
	}
	
	/// <summary>
	/// Fewer than four comma-separated parts throws IndexOutOfRangeException. float.Parse uses the
	/// current culture, like the ToString calls in ColorToString.
	/// </summary>
	private Color StringToColor( string str )
	{
		Color returnVar = Color.white;
		
		string[] column = str.Split(',');
		returnVar.r = float.Parse(column[0]);
		returnVar.g = float.Parse(column[1]);
		returnVar.b = float.Parse(column[2]);
		returnVar.a = float.Parse(column[3]);
		
		return returnVar;
	}

    private string TextureToString(Texture2D tex) {
        byte[] imageBytes = tex.EncodeToPNG();
        return Convert.ToBase64String(imageBytes);
    }

    private Texture2D StringToTexture(string str) {
        byte[] imageBytes = Convert.FromBase64String(str);
        // The 4x4 size is only a placeholder, because LoadImage resizes the texture to the decoded
        // PNG.
        Texture2D tex = new Texture2D(4, 4);
        tex.LoadImage(imageBytes);
        return tex;
    }
}
