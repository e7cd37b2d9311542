using UnityEngine;

/// <summary>
/// Pops a HUD or shop marker: its scale jumps up and settles back within 0.3 seconds. animate also
/// lights it with litMaterial; reset gives back its starting material and scale.
/// </summary>
public class xManager : MonoBehaviour {

public Material litMaterial;

private Material startMaterial;
private Vector3 startScale;
private float timer = -1;

	void Awake () {
		startMaterial = renderer.material;
		startScale = transform.localScale;
	}

	public void animate(){
		renderer.material = litMaterial;
		animateNoMat();
	}

	public void animateNoMat(){
		timer = 0;
	}

	public void reset(){
		renderer.material = startMaterial;
		transform.localScale = startScale;
		timer = -1;
	}

	// Update is called once per frame
	void Update () {
		if(timer>=0){
			timer += Time.deltaTime;
			// Up to half again its size at 0.15 s, back at 0.3 s.
			if(timer<0.3f){
				transform.localScale = startScale*(1 + 0.5f*Mathf.Sin(timer/0.3f*Mathf.PI));
			}else{
				transform.localScale = startScale;
				timer = -1;
			}
		}
	}
}
