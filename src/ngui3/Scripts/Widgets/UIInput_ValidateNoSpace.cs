/*
 * Rejects spaces typed into the attached UIInput by installing a validator at Start.
 */
using UnityEngine;

[RequireComponent(typeof(UIInput))]
public class UIInput_ValidateNoSpace : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
  {
	  var uiInput = GetComponent<UIInput>();
    uiInput.onValidate = new UIInput.OnValidate(onValidate);
	}
	
	char onValidate (string text, int charIndex, char addedChar)
  {
	  // Returning char 0 makes UIInput reject the character; every other character passes
	  // unchanged.
	  if (addedChar == ' ')
      return (char)0;

    return addedChar;
  }

}
