using UnityEngine;

// A two-way switch: a click on it flips between option 1 and option 2, moves the thumb to that side
// and raises OnSwitchChange with the option's number. SelectOption1/2 only show an option.
public class UI_Switch : MonoBehaviour {

	public GameObject thumb;
	public Vector3 option1Position;
	public Vector3 option2Position;

	public event System.Action<int> OnSwitchChange;

	int _option = 1;

	void OnClick () {
		if (_option == 1) {
			SelectOption2();
		} else {
			SelectOption1();
		}

		if (OnSwitchChange != null) {
			OnSwitchChange(_option);
		}
	}

	public void SelectOption1 () {
		_option = 1;
		thumb.transform.localPosition = option1Position;
	}

	public void SelectOption2 () {
		_option = 2;
		thumb.transform.localPosition = option2Position;
	}
}
