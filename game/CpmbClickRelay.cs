using UnityEngine;

/// <summary>
/// Sits on cpmb_adHolder and cpmb_cpmbButton and hands a tap up to CpmbManager: adClicked for the
/// ad, cpmbButtonClicked for the network button.
/// </summary>
public class CpmbClickRelay : MonoBehaviour {

	void OnMouseUp()
	{
		if (gameObject.name == "cpmb_cpmbButton")
			SendMessageUpwards("cpmbButtonClicked");
		else
			SendMessageUpwards("adClicked");
	}
	
} // CpmbClickRelay class end
