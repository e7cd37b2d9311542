/*
 * Runs the in-game HUD for MainLogic on the same GameObject and registers itself there as GuiMgr.
 * It shows the score, the coin count and the miss markers, and places the combo pop-ups, menus and
 * local banner. addFoll and restoreFoll keep folls in step with the x markers and trigger game
 * over. Update plays the one-turn spin of the coin and kiwi icons that rotateCoin and rotateKiwi
 * start.
 */
using UnityEngine;


public class GuiManager : MonoBehaviour {

private MainLogic GameMgr;

public TextMesh gui_score;
public TextMesh gui_coins;


private float coinRot = -1;
private float kiwiRot = -1;

private Vector3 coinRotStart; 
private Vector3 kiwiRotStart; 

private float temp = -1;

private GameObject hudCoin;
private GameObject hudKiwi;


private GameObject hud_left;
private GameObject hud_right;

private combosClass comboGold;
private combosClass comboMoney; 
private combosClass comboCombo;
private combosClass comboRedX;
private combosClass comboRedXhamster;
private combosClass comboPineapple;
private combosClass comboSurprise;

public int folls = 1;

public int shopHolderPosX; 

public TextMesh combosText;


public GameObject btn_pause;

public Material matBanner_iPhone;
public Material matBanner_iPad; 

public GameObject banner;
		
	// Use this for initialization
	void Start () {
	// Requires MainLogic on the same GameObject, and MainLogic needs GuiMgr set before it calls
	// back.
	GameMgr = gameObject.GetComponent<MainLogic>();
	GameMgr.GuiMgr = this;
	
	gui_score.text = "" + GameMgr.scoreFruits;
	gui_coins.text = "" + GameMgr.scoreCoins;

	hudCoin = GameObject.Find("HUD_left/hud_coin");
	hudKiwi = GameObject.Find("HUD_left/hud_kiwi");
		
	// The starting angles are stored so that each spin can snap back to them.
	coinRotStart = hudCoin.transform.rotation.eulerAngles;
	kiwiRotStart =hudKiwi.transform.rotation.eulerAngles;
		
		comboGold = GameObject.Find("comboGoldenFruit").GetComponent<combosClass>();
		comboMoney = GameObject.Find("comboMoneyBag").GetComponent<combosClass>();
		comboCombo = GameObject.Find("comboCombo").GetComponent<combosClass>();
		comboRedX = GameObject.Find("comboRedX").GetComponent<combosClass>();
		comboRedXhamster = GameObject.Find("comboRedXhamster").GetComponent<combosClass>();
		comboPineapple = GameObject.Find("comboPineapple").GetComponent<combosClass>();
		comboSurprise = GameObject.Find("comboSurprise").GetComponent<combosClass>();

		btn_pause = GameObject.Find("BTN_pause");
		
	hud_left = GameObject.Find("HUD_left");
	hud_right = GameObject.Find("HUD_right");	
	// The HUD stays hidden until showGUI.
	hud_left.SetActiveRecursively(false);
	hud_right.SetActiveRecursively(false);
	
	GameObject.Find("BTN_arrow_left").renderer.material.color = new Color(0.5f,0.5f,0.5f,0.3f);
		
	initLocalBanner();		
		
	}
	
	
	public void setLeftRightGui(float  screenX){ 
		
		if(screenX>64){
		// Wider screens push the halves outward. For example, screenX 80 gives mod 80, so the left
		// half moves to x -75 and the right to x 75.
		float mod = (screenX-64)*0.5f*10;	
		
		hud_left.transform.position = new Vector3(-mod+5,0,0);
		hud_right.transform.position = new Vector3(mod-5,0,0);
		}
		
	}
	
	public void showGUI(){
		
	hud_left.SetActiveRecursively(true);
	hud_right.SetActiveRecursively(true);
		
	// With an extra life, folls starts at 0, which allows one more miss before game over.
	if(GameMgr.additionalLife){
		GameObject.Find("x1").transform.localPosition = new Vector3(61.4f, 207f, 0);
		folls = 0;
	}
		
	}
	public void hideGUI(){
		hud_left.SetActiveRecursively(false);
		hud_right.SetActiveRecursively(false);
		
	}
	
	public void hideGUIup(){
  		 // Slides the right HUD to x 280 over 0.25 s, and showGUIdown slides it back to x 0.
  		 iTween.MoveTo(hud_right, new Vector3(280,hud_right.transform.position.y,hud_right.transform.position.z),0.25f);
		
	}
	
	public void showGUIdown(){
		
		iTween.MoveTo(hud_right, new Vector3(0,hud_right.transform.position.y,hud_right.transform.position.z),0.25f);
		
	}
	
	
	public void updateGUI(){
	gui_score.text = "" + GameMgr.scoreFruits;
	gui_coins.text = "" + GameMgr.scoreCoins;
		
	}
	
	public void rotateCoin(){
		coinRot = 0;
	}
	public void rotateKiwi(){
		kiwiRot = 0;
	}
	
	public void showComboGold(float  x, float  y){
		// Keeps the pop-up inside x [-170, 170] and y [-180, 130], so (200, -250) becomes (170,
		// -180). The other combo methods use the same limits.
		if(x<-170){
			x = -170;
		}
		if(x>170){
			x = 170;
		}
		if(y<-180){
			y = -180;
		}
		if(y>130){
			y = 130;
		}
		comboGold.showCombo(x,y);
		GameMgr.playBonusSound();
	}
	public void showComboMoney(float  x, float  y){
		if(x<-170){
			x = -170;
		}
		if(x>170){
			x = 170;
		}
		if(y<-180){
			y = -180;
		}
		if(y>130){
			y = 130;
		}
		comboMoney.showCombo(x,y);	
	}
	
	public void showComboCrazy(float  x, float  y){
		if(x<-170){
			x = -170;
		}
		if(x>170){
			x = 170;
		}
		if(y<-180){
			y = -180;
		}
		if(y>130){
			y = 130;
		}
		comboPineapple.showCombo(x,y);	
	}
	
	public void showSurprise(float  x, float  y){
		if(x<-170){
			x = -170;
		}
		if(x>170){
			x = 170;
		}
		if(y<-180){
			y = -180;
		}
		if(y>130){
			y = 130;
		}
		comboSurprise.showCombo(x,y);	
	}
	
	public void showComboCombo(float  x, float  y, int  combos){
		
		if(x<-170){
			x = -170;
		}
		if(x>170){
			x = 170;
		}
		if(y<-180){
			y = -180;
		}
		if(y>130){
			y = 130;
		}
		
		combosText.text = ""+combos+" FRUITS \n COMBO";
		comboCombo.showCombo(x,y);	
		GameMgr.playBonusSound();
	}
	
	public void showRedX(float  x){ 
		// The red X sits higher while the banner takes up the bottom of the screen.
		if(GameMgr.bannerVisible){
		comboRedX.showCombo(x, -160);		
		}else{
		comboRedX.showCombo(x, -210);
		}
		
		
	}
	
	
	public void showRedXhamster(float  x, float  y){
		comboRedXhamster.showCombo(x, y);
	}
	
	public void addFoll(){ 
		
		// Without an extra life, misses 2 to 4 animate markers x2 to x4 and the fifth call ends
		// the game. With one, folls runs from 0 and five calls are needed. Game over restores the
		// starting count and clears x1 to x5.
		folls++;
		
		if(folls<5){
			GameObject.Find("x"+folls).GetComponent<xManager>().animate();
		}else{
			
			if(GameMgr.additionalLife){
			folls = 0;
			}else{
			folls = 1;
			}
			
			for (int i=1; i<6; i++){
				GameObject.Find("x"+i).GetComponent<xManager>().reset();
			}
			
			GameMgr.showGameOver();
		}
		
	}
	
	public void restoreFoll(){
	
	// Clears the marker for the current count and then lowers folls, never going below the
	// starting value.
	int min = 1;
	if(GameMgr.additionalLife){
		min = 0;
	}
	
	if(folls>min){
		GameObject.Find("x"+folls).GetComponent<xManager>().reset();
		folls--;
	}
		
	}
	
	public void updateShopCoins(){
	GameObject.Find("shop_coins").GetComponent<TextMesh>().text= GameMgr.scoreCoinsTotal + " COINS";
	GameObject.Find("shop_coins").GetComponent<xManager>().animateNoMat();
	}
	
	/// <summary>
	/// Slides GO1 up to y 600 and brings GO2 in from y -600 to 0. Either one may be null.
	/// </summary>
	public void swapMenus(GameObject  GO1, GameObject  GO2){
	
		if(GO1!=null){
			iTween.MoveTo(GO1, new Vector3(0,600,0), 0.25f);
		}
		
		if(GO2!=null){
			
			GO2.transform.position = new Vector3(0,-600,0);
			GO2.SetActive(true);
			iTween.MoveTo(GO2, new Vector3(0,0,0), 0.25f);
		}
		
	}
	
	
	public void initLocalBanner(){

	if(GameMgr.isPad()){
		banner.renderer.material = matBanner_iPad;
	}else{
		banner.renderer.material = matBanner_iPhone;
	}
		
	}
	
		
	public void showLocalBanner(){
		// On the bottom of the screen; hidden at y 600 like the menus.
		banner.transform.position = new Vector3(0, -290, banner.transform.position.z);
		GameMgr.bannerVisible = true;
	}
	
	public void hideLocalBanner(){
		banner.transform.position = new Vector3(0, 600, banner.transform.position.z);
		GameMgr.bannerVisible = false;
	}
	
	
	
	
	// Update is called once per frame
	void Update () {
	
		
		if(coinRot>=0){
			
		// Adds 18 degrees per 60 fps frame, so a full turn takes about 20 frames.
		coinRot += 18*Time.deltaTime*60;
		temp = coinRotStart.y + coinRot;
		// Wraps the angle into 0 to 360.
		if (temp>360){
			temp -= 360;
		}	
		hudCoin.transform.eulerAngles = new Vector3(coinRotStart.x, temp, coinRotStart.z);
		}
		// Once a full turn is done, -1 marks the spin as idle and the icon snaps back to its
		// stored angles.
		if(coinRot>=360){
			coinRot = -1;
			hudCoin.transform.eulerAngles = coinRotStart;
		}
		
		
		if(kiwiRot>=0){
			
		kiwiRot += 18*Time.deltaTime*60;
		temp = kiwiRotStart.y + kiwiRot;
		if (temp>360){
			temp -= 360;
		}	
		hudKiwi.transform.eulerAngles = new Vector3(kiwiRotStart.x, temp, kiwiRotStart.z);
		}
		
		if(kiwiRot>=360){
			kiwiRot = -1;
			hudKiwi.transform.eulerAngles = kiwiRotStart;
		}
		
		
	}
}
