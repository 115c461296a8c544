/*
 * Keeps a static, process-wide list of distinct hint strings and raises static events when hints
 * are added or cleared.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObvoRa {
public class Hint : MonoBehaviour {

	public delegate void HintEventHandler();
	public static event HintEventHandler HintAdded;
	public static event HintEventHandler HintRemoved;

	public static List<string> hints = new List<string>();
	public static bool allowHints = true;

	public static void AddHint( string hintString ){
		
		if(!allowHints) {return;}
		// Nothing is added or raised for an empty string, a duplicate, or while allowHints is
		// false.
		if( hintString == string.Empty || hints.Contains(hintString)) { return; }
		
		hints.Add(hintString);
		
		if( HintAdded != null ){
			HintAdded();
		}
	}
	
	public static void ClearHints(){
		
		hints.Clear();
		
		// HintRemoved is raised even when the list was already empty.
		if( HintRemoved != null ){
			HintRemoved();
		}
	}
}
}
