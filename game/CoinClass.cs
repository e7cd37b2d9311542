/*
 * Animates a pooled coin. Start hides it and parks it below the view at a random depth. launchCoin
 * places it at a point with a random velocity and marks it in use. Update then applies drag,
 * gravity and spin until the coin falls to y -310, when it hides and frees itself.
 */
using UnityEngine;


public class CoinClass : MonoBehaviour {

private float posZ;
public bool inUse;
private float speedX = 2.0f; 
private float speedY = 6.0f;
private float gravity = -0.3f;
private float rotX;
private float rotY;
private float myDelta;
	// Use this for initialization
	void Start () {
		renderer.enabled = false;
		posZ = 1000+Random.value*3000;
		
		transform.position = new Vector3(0,-300,posZ);
		
		rotX = Random.value*4;
		rotY = Random.value*4;
		
	}
	
		public void launchCoin(float  lX, float  lY){
		
		transform.position = new Vector3(lX,lY,posZ);
		speedX = Random.value*16-8;
		speedY = Random.value*16-5;
		
		inUse = true;
		renderer.enabled = true;
		}
		
		
		
		// Update is called once per frame
	void Update () {
		
		
		
		if(inUse){
			// Scales each step to a 60 fps baseline, so at 30 fps (deltaTime about 0.033) myDelta
			// is about 2.
			myDelta = Time.deltaTime*60;
		speedX *= 0.99f;
		speedY += gravity*myDelta;
		
		transform.Translate(speedX*myDelta, speedY*myDelta, 0);
		
		transform.Rotate(rotX, rotY, 9);
		
		if(transform.position.y <= -310){
		inUse = false;
		renderer.enabled = false;
		}
		
		
		}
		
	}
}
