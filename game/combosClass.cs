/*
 * Pops up a combo label. It stays hidden until showCombo places it and resets the frame counter.
 * Update then grows its scale to the starting scale over 24 frames with an elastic ease, holds it,
 * and shrinks it to zero over frames 41 to 48.
 */
using UnityEngine;

public class combosClass : MonoBehaviour {

	private float temp;
	
	private int timer = 300; // 300 - у грі
	private float baseScale;
	
	private float amplitude = 0;
	private float period;
	private float shift = 0;
	private float _2PI = 2*Mathf.PI;

	void Start () {
		renderer.enabled = false;
		baseScale = transform.localScale.x;
	}
	
	public void showCombo(float x, float y){
	
	renderer.enabled = true;
	transform.position = new Vector3(x, y, 0);
	timer = 0;
	}
	
	
	/// <summary>
	/// Elastic ease-out from b to b+c over d steps; with d 24 the period is 7.2 frames, and with a
	/// positive c the first branch sets amplitude to c and shift to a quarter period on every call.
	/// </summary>
	private float easeOut(float t, float b, float c, float d) {
		period = d*0.3f;
	   if (t == 0) return b;  if ((t=t/d) == 1) return b+c; 
	   if (amplitude != 0f || (c > 0f && amplitude < c) || (c < 0f && amplitude < -c)) { amplitude = c; shift = period / 4; }
		else shift = period/_2PI * Mathf.Asin (c/amplitude);
	   
	return (amplitude*Mathf.Pow(2,-10*t) * Mathf.Sin( (t*d-shift)*_2PI/period ) + c + b);
	}							
	
	private void Update () {
		timer++;
		
		if(timer <= 24){ // 24 - время анимации появления
			temp = easeOut(timer, 0, baseScale, 24);	
			transform.localScale = new Vector3(temp, temp, temp);
			}
			
		if(timer > 40 && timer <= 48){ // 40-48 - decrease
		// Scale factor goes 0.875 at frame 41 down to 0 at frame 48, then stays until the next
		// showCombo.
		temp = 1f - (timer - 40)*0.125f;		
		transform.localScale = new Vector3(temp*baseScale, temp*baseScale, temp*baseScale);
				}
	}
}
