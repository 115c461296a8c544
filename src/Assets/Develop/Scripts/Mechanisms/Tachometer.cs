/*
 * Spins a DHLink_v2 at a speed set by an RPM gauge and lets presenter slides save and restore that
 * speed together with every link position. Start adds a MechanicalInterfaceState, waits half a
 * second, then builds a gauge named after the asset and registers for slide notifications. Each
 * frame the actual RPM eases toward the gauge value and advances link.movement. Slide data is
 * tab-separated: the gauge name, the RPM, then name/movement pairs for every link of the
 * DHMechanism_v2.
 */
using UnityEngine;
using System.Collections;

public class Tachometer : MonoBehaviour {
	public float desriedRPM;
	float actualRPM;

	public DHLink_v2 link;

	CSGauge rpmGauge;

	MechanicalInterfaceState mechInterfaceState;

	DHMechanism_v2 DHMech;

	/// <summary>
	/// The gauge is null when no ContentInterfaceManager existed, hence the check.
	/// </summary>
	void SetInterfaceState (bool state) {
		if(rpmGauge != null)
			rpmGauge.gameObject.SetActive(state);
	}

	IEnumerator Start () {
		mechInterfaceState = gameObject.AddComponent<MechanicalInterfaceState>();
		
		yield return new WaitForSeconds(0.5f);
		
		if(ContentInterfaceManager.use != null) {
			SetupGauge();
		}
		
		mechInterfaceState.mainGauge = rpmGauge;
		mechInterfaceState.SetState = SetInterfaceState;

		DHMech = GetComponent<DHMechanism_v2>();

		NotificationCenter.DefaultCenter().AddObserver(this,"SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this,"ApplyVariablesFromPresentationSlide");
	}


	void SetupGauge () {
		rpmGauge = ContentInterfaceManager.use.AddGauge();
		
		// AssetName is read from the component added at the start of Start, so this has to run
		// after that AddComponent.
		rpmGauge.gaugeName = mechInterfaceState.AssetName + "-Input";
		
		rpmGauge.allowManualChange = true;
		rpmGauge.prependWith = string.Empty;
		rpmGauge.postpendWith = " [RPM]";
		rpmGauge.significanDigits = 0;
		rpmGauge.gaugeColor = Color.red;
		rpmGauge.transform.localPosition = new Vector3(64.0f, 32.0f, 0.0f);
		
		rpmGauge.maxVal = 50.0f;
		rpmGauge.minVal = 0.0f;
	}

	// Update is called once per frame
	void Update () {

		if(rpmGauge != null)
			desriedRPM = rpmGauge.value;

		// Exponential easing: going from 0 toward 20 RPM at deltaTime 0.02, t is 0.1 and actualRPM
		// becomes 2.
		actualRPM = Mathf.Lerp(actualRPM,desriedRPM,Time.deltaTime*5.0f);

		if(actualRPM > 0) {
			// At 10 RPM and deltaTime 0.02 this adds 1.2 to the link; zero or negative RPM adds
			// nothing.
			float movement = 6.0f * actualRPM * Time.deltaTime;
		
			link.movement += movement;

		}
	}
	
	////// PRESENTER MODE

	void SubmitVariablesForPresentationSlide () {
		
		if(rpmGauge == null)
			return;

		string s = rpmGauge.gaugeName + "\t" + rpmGauge.value.ToString() ;

		foreach(DHLink_v2 link in DHMech.myLinks) {
			s += "\t";
			s += link.name;
			s += "\t";
			s += link.movement;
		}
		
		Debug.Log("set: " + s);
		PresenterController.use.SubmitInteractiveVariables(s);
	}
	void ApplyVariablesFromPresentationSlide (Notification n) {
		string varaiblesToApply = (string)n.data;
		if(string.IsNullOrEmpty(varaiblesToApply))
			return;

		string[] linkValues = varaiblesToApply.Split('\t');

		// Slides saved for another asset carry a different first field and are ignored.
		if(rpmGauge == null || linkValues[0] != rpmGauge.gaugeName)
			return;

		float finalRPM;
		if(!float.TryParse(linkValues[1],out finalRPM)) {
			// something went wrong.... could not parse variables
			return;
		}
		
		StartCoroutine(AdjustVariablesSmoothly(finalRPM, linkValues));
	}

	IEnumerator AdjustVariablesSmoothly (float finalRPM, string[] linkValues) {
		
		// The gauge drops to zero at once, so the link stops while positions are restored, then it
		// rises smoothly to the saved RPM.
		NotificationCenter.DefaultCenter().PostNotification(this,"UpdateGaugeImmediate",new CSGauge.Data(rpmGauge.gaugeName, 0.0f));

		yield return null;
		
		// Constraints are lifted for the restore and the following half second, then enforced
		// again.
		DHMech.ignoreConstrains = true;
		for(int i=2;i<linkValues.Length;i+=2)
			DHMech.SetQ(linkValues[i], float.Parse(linkValues[i+1]));

		float duration = 0.5f;
		float passedTime = 0.0f;
		while(passedTime < duration) {
			yield return null;
			passedTime += Time.deltaTime;
		}
		DHMech.ignoreConstrains = false;

		NotificationCenter.DefaultCenter().PostNotification(this,"UpdateGaugeSmooth",new CSGauge.Data(rpmGauge.gaugeName, finalRPM));
	}
}
