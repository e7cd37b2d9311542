using UnityEngine;

public class FPS_MAX : MonoBehaviour {

	// Use this for initialization
	void Start () {
	// Caps the frame rate at 60, the rate that the per-frame speeds elsewhere are tuned for.
	Application.targetFrameRate = 60;
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
