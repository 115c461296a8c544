using UnityEngine;
using System.Collections;

public class InputClickSelector : MonoBehaviour {
    
    private UIInput _myInput;

    string _clickedObjName;

	void Start () {
        _myInput = this.GetComponent<UIInput>();

    }

    void OnClick() {    //frustrating.......  have to delay to make sure the text gets removed if it 
        //is set to remove on select.
        StartCoroutine(SetInputSelected());
    }

    void OnPress()
    {  //frustrating.......  have to delay to make sure the text gets removed if it 
      //is set to remove on select.
        StartCoroutine(SetInputSelected());
    }


    IEnumerator SetInputSelected() {
        _clickedObjName = UICamera.hoveredObject.name;
        if(_clickedObjName != this.gameObject.name)
            yield break;
        yield return new WaitForSeconds(0.1f);
        _myInput.isSelected = true;
    }
}
