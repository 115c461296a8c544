using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; 

public class TabBehaviour : MonoBehaviour
{
	EventSystem system;

	// Use this for initialization
	void Start ()
	{
		system = EventSystem.current;
	}

	// Update is called once per frame
	void Update ()
	{    
		if (system.currentSelectedGameObject != null && Input.GetKeyDown (KeyCode.Tab))
		{        
			Selectable next = null;
			Selectable current = system.currentSelectedGameObject.GetComponent<Selectable>();

			if (current != null)
			{
				bool wasHoldingShift = Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift);

				next = wasHoldingShift ? current.FindSelectableOnUp() : current.FindSelectableOnDown();                   

				if (next != null)
				{ 
					InputField inputfield = next.GetComponent<InputField>();
					if (inputfield != null)
					{
						inputfield.OnPointerClick (new PointerEventData(system));
					}  //if it's an input field, also set the text caret

					system.SetSelectedGameObject(next.gameObject);
				}
			}
		}
	}//Update
}//TabBehaviour
