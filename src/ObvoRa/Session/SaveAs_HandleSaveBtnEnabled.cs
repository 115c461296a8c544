using UnityEngine;
using PelteTo;

public class SaveAs_HandleSaveBtnEnabled : MonoBehaviour
{
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
			
	}
		
}
