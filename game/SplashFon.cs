/*
 * Shows a pooled splash. Start hides it and parks it below the scene at a random depth with a
 * random size factor. addSplash then shows it at a spot with a tint, and Update counts frames to
 * grow it, fade its vertex colors, and hide and park it again. With type 2, the child
 * bkgSplash02_in is shown, hidden and tinted while this object's transform moves.
 */
using UnityEngine;

public class SplashFon : MonoBehaviour {
 
	private float posZ;
	private Mesh mesh ;
	private int verticesCount;
	private Color[] colors ;
	private Color tColor ;
	/// <summary>
	/// Starting at 300 keeps Update past every stage until addSplash resets it to 0.
	/// </summary>
	private int timer = 300;	
	private float scaleMul = 1f;
	
	public int type; // type for fruit and flash - 2
	private Transform childObj;
	
	
	void Start () {
		
		if(type == 2){
			childObj = transform.FindChild("bkgSplash02_in");
		}
		
		// Gives a factor from 1 to 1.5, so the grown scale after frame 10 ends between 10 and 15.
		scaleMul += Random.value * 0.5f;
				
		if(type == 2){
			childObj.renderer.enabled = false;
			mesh = childObj.GetComponent<MeshFilter>().mesh;
		}else{
			renderer.enabled = false;
			mesh = GetComponent<MeshFilter>().mesh; // это работает и для MeshRenderer			
			}
		
		verticesCount = mesh.vertices.Length;
		colors = new Color[verticesCount];			
		
		
		posZ = 4900 + Random.value * 90; // от 4900 - 4990
		transform.position = new Vector3(0, -600, posZ);
		transform.Rotate(0, Random.value * 360f, 0);
	}
	
	public void addSplash(float posX, float posY, float rot, Color col){
	
		if(type == 2){
			childObj.renderer.enabled = true;
			}else{
				renderer.enabled = true;
				}
		
		transform.position = new Vector3(posX, posY, posZ);
		// rot is in radians and becomes degrees on X, offset by -90, so rot 0 gives -90.
		transform.rotation = Quaternion.Euler(-rot*180/Mathf.PI-90, 90, 90);
				
		for(int i=0; i<verticesCount; i++){
			colors[i] = col;
		}
		
		mesh.colors = colors;
		tColor = col;
		
		timer = 0;		
	}
	
	private void Update(){
		timer++;
		
		if(timer < 11){ // до 10 кадров
			transform.localScale = new Vector3(timer*scaleMul, timer*scaleMul, timer*scaleMul);
			}
			
		if(timer > 100 && timer < 151){ // исчезновение
			// Alpha drops by 0.02 a frame: 0.98 at frame 101, down to 0 at frame 150.
			tColor.a = 1f - (timer - 100)*0.02f;
			
			for(int i=0; i<verticesCount; i++){
				colors[i] = tColor;
			}			
			mesh.colors = colors;			
			}
		
		if(timer == 152){


		if(type == 2){
			childObj.renderer.enabled = false;
				}else{
		renderer.enabled = false;
		}
		
	transform.position = new Vector3(0, -600, posZ);
}
	}
}
