/*
 * Animates one pooled fruit or fruit half and tests slices against it. A launch overload or
 * launchPart sets the fruit's position, velocity, rotation and size jitter, and marks it in use.
 * While it is in use and the game is not paused, Update moves it and moves its optional glow with
 * it. When it falls below y -310 it frees itself and may report a miss to MainLogic and
 * GuiManager. checkHit is the slice test: on a hit it hides the fruit and records where it was
 * cut.
 */
using UnityEngine;

using System.Collections.Generic;

public class FruitClass : MonoBehaviour {

public MainLogic GameMgr;
private float posZ;
public bool inUse;
private float speedX = 2.0f; 
private float speedY = 6.0f;
private float gravity = -0.5f;
	
public float lastX;
public float lastY;	
	
private float rotXdir;
private float rotYdir;
private float rotZdir;

private float dx;
private float dy;
	
public int part;
public int type;
public List<FruitClass> part1;
public List<FruitClass> part2;

public bool canBeSliced;
private int cbsCounter;
	
public bool glowEnabled;
private GameObject glow;
private int glowZ = 4800;

	
public float scaleMod;
private float scaleBaseX;
private float scaleBaseY;
private float scaleBaseZ;
		
	// Use this for initialization
	void Start () {
		renderer.enabled = false;
		// Each fruit keeps one random depth between 1000 and 4000 for all its launches.
		posZ = 1000+Random.value*3000;
		
		transform.position = new Vector3(0,-300,posZ);
		// The base scale is captured once, so later launches add jitter to the original size
		// rather than piling it up.
		scaleBaseX = transform.localScale.x;
		scaleBaseY = transform.localScale.y;
		scaleBaseZ = transform.localScale.z;
		
		// The jitter lies in [-0.15, 0.15) and is added equally to all three axes.
		scaleMod = Random.value*0.3f -0.15f;
		transform.localScale = new Vector3(scaleBaseX+scaleMod, scaleBaseY+scaleMod, scaleBaseZ+scaleMod);
		
		if(glowEnabled){
			
			// One glow object is created per glowing fruit and parked off screen at x -5000 when
			// idle.
			glow = Instantiate(Resources.Load("prefabApple_glow")) as GameObject;
			
			glow.transform.position = new Vector3(-5000,-500,glowZ);
		}
		
	}
	
	public void launchFruit(){
		
		inUse = true;
		renderer.enabled = true;
		canBeSliced = false;
		cbsCounter = 0;
		
		
		
		resetPosition();
		resetRotation();
		
		scaleMod = Random.value*0.3f -0.15f;
		transform.localScale = new Vector3(scaleBaseX+scaleMod, scaleBaseY+scaleMod, scaleBaseZ+scaleMod);
	}
	
	public void launchFruit(float  fX){
		
		inUse = true;
		renderer.enabled = true;
		canBeSliced = false;
		cbsCounter = 0;
		
		transform.position = new Vector3(fX, -270, posZ);
		
		speedY = 16 + 5*Random.value;
		
		// The horizontal drift points back toward the centre: from x 200 it lies between -2 and
		// -1.
		speedX = transform.position.x*-0.01f*(1.0f-0.5f*Random.value);
		
		resetRotation();
		
		scaleMod = Random.value*0.3f -0.15f;
		transform.localScale = new Vector3(scaleBaseX+scaleMod, scaleBaseY+scaleMod, scaleBaseZ+scaleMod);

	}
	
	/// <summary>
	/// Launches faster upward and with three times the inward drift of launchFruit(float).
	/// </summary>
	public void launchFruitCrazy(float  fX){
		
		inUse = true;
		renderer.enabled = true;
		canBeSliced = false;
		cbsCounter = 0;
		
		transform.position = new Vector3(fX, -270, posZ);
		
		speedY = 17 + 5*Random.value;
		
		speedX = transform.position.x*-0.03f*(1.0f-0.5f*Random.value);
		
		resetRotation();
		
		scaleMod = Random.value*0.3f -0.15f;
		transform.localScale = new Vector3(scaleBaseX+scaleMod, scaleBaseY+scaleMod, scaleBaseZ+scaleMod);

	}
	
	/// <summary>
	/// Sends a half at speed 6 along angle rot in radians, so rot 0 moves it right and π/2 moves it
	/// up.
	/// </summary>
	public void launchPart(float  lX, float  lY, float rot, float scaleM){
		
		transform.position = new Vector3(lX, lY, posZ);
		
		speedX = 6*Mathf.Cos(rot);
		speedY = 6*Mathf.Sin(rot);
		
		inUse = true;
		renderer.enabled = true;
		canBeSliced = false;
		cbsCounter = 0;
		
		scaleMod = scaleM;
		transform.localScale = new Vector3(scaleBaseX+scaleMod, scaleBaseY+scaleMod, scaleBaseZ+scaleMod);
		
		resetRotation();
	}
	
	private void resetPosition(){
		
		transform.position = new Vector3((Random.value*500)-250,-270,posZ);
		speedY = 16 + 6*Random.value;
		
		// Type 9 launches slightly faster.
		if(type==9){
			speedY += 1;
		}
		
		speedX = transform.position.x*-0.01f*(1.0f-0.5f*Random.value);
	}
	
	private void resetRotation(){
		
		// Types 9 and 12 start from a fixed orientation and do not get a random one.
		if(type==9 || type==12){
			transform.rotation = Quaternion.Euler(-90,180,0);
			
		}else{
			transform.rotation = Quaternion.Euler( (Random.value*2-1)*(360), (Random.value*2-1)*(360), (Random.value*2-1)*(360));
		}
		
		rotXdir = Random.value*2-1;
		rotYdir = Random.value*2-1;
		rotZdir = Random.value*2-1;
		
	}
	
	
	public bool checkHit(float mX, float mY, float aspectRatio){
	dx = mX - transform.position.x;
	dy = mY - transform.position.y;
		
		// Compares squared distances with radius 32·scale·aspectRatio. For example, with scale 1,
		// no jitter and aspect 1, a touch closer than 32 units hits.
		if( dx*dx+dy*dy < 32*(scaleBaseX+scaleMod)*aspectRatio*(32*(scaleBaseX+scaleMod)*aspectRatio)){
		renderer.enabled = false;
		inUse = false;
		// lastX and lastY keep the cut point for the caller after the fruit is hidden.
		lastX = transform.position.x;
		lastY = transform.position.y;
			
			
			if(glowEnabled){
				glow.transform.position = new Vector3(0,-500,glowZ);
			}
			
		return true;
		}
		
		return false;
	}
	
	
	// Update is called once per frame
	void Update () {
		
		if(inUse && !GameMgr.gamePaused){
		
			// The fruit becomes sliceable after 16 unpaused frames, which stops it being hit right
			// at launch.
			cbsCounter++;
			if(cbsCounter>15){
				canBeSliced = true;
			}
		
		
		speedX *= 0.99f;
		speedY += gravity*Time.deltaTime*60;
		
		transform.Translate(speedX*Time.deltaTime*60, speedY*Time.deltaTime*60, 0);
		
		if(type==9 && part==1 || type==12){
			transform.Rotate(0.2f*rotXdir, 1.0f*rotYdir, 0.2f*rotZdir);
		}else{
			transform.Rotate(1.0f*rotXdir, 1.0f*rotYdir, 1.0f*rotZdir);
		}
			
			
		if(glowEnabled){
			glow.transform.position = new Vector3(transform.position.x,transform.position.y,glowZ);
		}	
		
		if(transform.position.y <= -310){
	
		inUse = false;
		renderer.enabled = false;
			
			// Only a whole fruit (part 1) of type below 9 counts as a miss, and only outside menu
			// mode and launch mode 4.
			if(part==1 && !GameMgr.menuMode && type<9 && GameMgr.launchMode!=4){
			GameMgr.GuiMgr.showRedX(transform.position.x);
			GameMgr.GuiMgr.addFoll();
			GameMgr.playFolSound();
			}
			
			if(glowEnabled){
				glow.transform.position = new Vector3(-5000,-500,glowZ);
			}
			
		}
		
		}
	}
}
