/*
 * Bridges the game and a native plugin. Button handlers forward requests by name through
 * NativePlugin.Call, and the methods taking a string are entry points for incoming messages, where
 * only "YES" counts as success. Start must run before any of them: it fetches MainLogic from this
 * object, registers itself there as StoreMgr, and takes GuiMgr through the object named
 * GameManager. The message handlers then write flags and coin totals into MainLogic and move scene
 * objects found by name.
 */
using UnityEngine;
using System;



public class StoreManager : MonoBehaviour {
	
	MainLogic GameMgr;
	GuiManager GuiMgr;
	
	
	void Start () {	

		GameMgr = gameObject.GetComponent<MainLogic>();
		GameMgr.StoreMgr = this;
		GuiMgr = GameObject.Find("GameManager").GetComponent<MainLogic>().GuiMgr;


}
	
	
 public void androidCallback(string message){
        Debug.Log("Android Callback: " + message);
		
    }

    public void androidBackPressed(string message)
    {
    }

    public void androidOnPause(string message)
    {
		// Mutes both music objects while the app is paused; androidOnResume sets them back to full
		// volume 1.0.
		GameObject.Find("sound_menu").audio.volume = 0;
		GameObject.Find("sound_game").audio.volume = 0;
    
	
	}

    public void androidOnResume(string message)
    {
		GameObject.Find("sound_menu").audio.volume = 1.0f;
		GameObject.Find("sound_game").audio.volume = 1.0f;
    }
	
	public void IniPricesCallback(string message){
		Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!" + message);
	}

	public void chartboostShowAd(){
		NativePlugin.Call("chartboostShowAd");

	}	

	public void iRateShow(){
		NativePlugin.Call("iRateShow");
	}

// Next Peer
	public void nextpeerLaunchDashboard(){

	}
	
	public void nextpeerSubmitScore(int score){

	}
	
	public void nextpeerSubmitFinalScore(int score){
		NativePlugin.Call("nextpeerSubmitFinalScore", "" + score);
	}
	
	public void nextpeerDidTournamentStart(string message){
		// Marks the round as started by the tournament, then runs the classic button's OnMouseUp
		// directly, as if it had been clicked.
		GameMgr.roundByNextpeer = true;
		GameObject.Find("BTN_classic").GetComponent<ButtonsClass>().OnMouseUp();		
	}

	public void nextpeerDidTournamentEnd(string message){
		// Tournament end callback

	}

	public void airpushShowWall(){

		}
		
	public void airpushShowDialog(){

		}

// ADMOB methods
	public void requestAdMobAd(){

	}
	
	public void showAdMobAd(){

	}
	
	public void hideAdMobAd(){

	}
	
	public void adMobNewRequest(){

	}	
		
// donwload YES/NO received callback
	public void adMobCallback(string message){
		// Any other message, null included, counts as failure and clears adCreated.
		if(message == "YES"){
			Debug.Log("CALLBACK: ADMOB AD RECEIVED");
			GameMgr.adCreated = true;
			}else{
			Debug.Log("CALLBACK: ADMOB AD ERROR: " + message);
			GameMgr.adCreated = false;
				}
		}
		
	
	public void showInternetAllert(){	
		NativePlugin.Call("showInternetAllert");
		}
	
	public void checkInternetConnection(){

		}
		
	public void checkInternetCallback(string message){
		Debug.Log("RECEIVE NETWORK CHECK CALLBACK: " + message);
		
		// As with adMobCallback, anything but "YES" sets internetEnabled to false.
		if(message == "YES"){
			GameMgr.internetEnabled = true;
		}else{
			GameMgr.internetEnabled = false;
			}
		}

			
// twitter methods
	public void twitterCheckCallback(string message){
		Debug.Log("RECEIVE TWITTER CHECK CALLBACK");
		Debug.Log("CALLBACK MESSAGE: " + message);
		
		// Only "YES" changes the flag; other messages leave the previous value in place.
		if(message == "YES"){
			GameMgr.twitterAllowed = true;
			}
		}

	
	public void twitterSend(){
		string shareString = String.Empty;
		
		// With the flag set, the text goes through the native plugin; otherwise a tweet-intent web
		// link with the same text opens in the browser.
		if(GameMgr.twitterAllowed){
			shareString = "I Sliced " + GameMgr.scoreFruits + " fruits in Fruit Slasher 3D!";
			NativePlugin.Call("twitterSend", shareString);
			}else{
				shareString = "https://twitter.com/intent/tweet?text=I Sliced " + GameMgr.scoreFruits + " fruits in Fruit Slasher 3D! https://itunes.apple.com/app/fruit-slasher-3d/idYOUR_APP_STORE_ID?mt=8";
				Application.OpenURL(shareString);
				}

		}

	public void twitterSendCallback(string message){
		Debug.Log("RECEIVE TWITTER SEND CALLBACK");
		Debug.Log("CALLBACK MESSAGE: " + message);
	
		// Clearing twitterAllowed first means later "YES" messages fail this check, so the
		// 100-coin reward, hiding twitter100 and the coin text update run once each time
		// twitterCheckCallback sets the flag.
		if(message == "YES" && GameMgr.twitterAllowed){
			GameMgr.twitterAllowed = false;
			GameObject.Find("twitter100").SetActiveRecursively(false);
			GameMgr.scoreCoinsTotal += 100;
			GameObject.Find("text_money_total").GetComponent<TextMesh>().text = "TOTAL COINS: " + GameMgr.scoreCoinsTotal;
			}
		}
		
	public void fbSend(){
		NativePlugin.Call("fbSend");
	}		

	public void showLeaderboard(){
		NativePlugin.Call("showLeaderboard");
		}

	public void purchased5000coins(string message){

		if(message == "YES"){
			// Coins are added, the shop label refreshed and the game saved only on "YES".
			GameMgr.scoreCoinsTotal += 5000;
			GuiMgr.updateShopCoins();
			
			GameMgr.saveGame();
			}
		}

	public void purchasedNoAds(string message){
		Debug.Log("purchasedNoAds received message: " + message);

		if(message == "YES"){

			GameMgr.adEnabled = false;
			
			// Moves the buy button to x 7700 and puts the owned marker at local x 1929, then plays
			// its animateNoMat before saving.
			GameObject BTN_buy_noads = GameObject.Find("BTN_buy_noads");
			BTN_buy_noads.transform.position = new Vector3(7700,BTN_buy_noads.transform.position.y,BTN_buy_noads.transform.position.z);
			GameObject owned_ads = GameObject.Find("owned_ads");
			owned_ads.transform.localPosition = new Vector3(1929,owned_ads.transform.position.y,owned_ads.transform.position.z);
			owned_ads.GetComponent<xManager>().animateNoMat();
			
			GameMgr.saveGame();
			}
		}

	public void purchasedAddLife(string message){
		Debug.Log("purchasedAddLife received message: " + message);
		
		if(message == "YES"){
			// Same steps as purchasedNoAds, applied to the extra-life flag, button and marker.
			GameMgr.additionalLife = true;
			
			GameObject BTN_buy_addlife = GameObject.Find("BTN_buy_addlife");
			BTN_buy_addlife.transform.position = new Vector3(7700,BTN_buy_addlife.transform.position.y, BTN_buy_addlife.transform.position.z);
			GameObject owned_life = GameObject.Find("owned_life");
			owned_life.transform.localPosition = new Vector3(1929,owned_life.transform.position.y, owned_life.transform.position.z);
			owned_life.GetComponent<xManager>().animateNoMat();
			
			GameMgr.saveGame();
			}
		}
	
	public void buy5000coins(){
		
		// On iPhone without a network the alert is shown, but it does not stop the NativePlugin
		// call below; other platforms skip the check.
		if(Application.platform == RuntimePlatform.IPhonePlayer){		
			if(!GameMgr.internetEnabled){
				
				showInternetAllert();
				}
			}		
			
		Debug.Log("Pressed: buy5000coins");
		NativePlugin.Call("buy5000coins");
		}
	
	public void buyNoAds(){
		
		if(Application.platform == RuntimePlatform.IPhonePlayer){		
			if(!GameMgr.internetEnabled){
				showInternetAllert();
				}
			}		
				
		Debug.Log("Pressed: buyNoAds");
		NativePlugin.Call("buyNoAds");
		}

	public void buyAddLife(){

		if(Application.platform == RuntimePlatform.IPhonePlayer){		
			if(!GameMgr.internetEnabled){				
				showInternetAllert();
				}
			}		
			
		Debug.Log("Pressed: buyAddLife");
		NativePlugin.Call("buyAddLife");
		}

	public void restorePurchases(){
		NativePlugin.Call("restorePurchases");
		}

	public void restorePurchasesCallback(string message){
		Debug.Log("Restore purchases callback received, message: " + message);

		if(message == "YES"){

		
		}
	}	
	
	public void setPause(string message){
		
		// Pauses only during play and only once; the dark backdrop and pause menu move to z -180
		// and the pause button is hidden.
		if(!GameMgr.menuMode && !GameMgr.gamePaused){
			GameMgr.gamePaused = true;			
			if(GameMgr.gamePaused){
				GameObject.Find("dark_bkg").transform.position = new Vector3(0, 0, -180);
				GameObject.Find("menu_pause").transform.position = new Vector3(0, -600, -180);
				GameObject.Find("menu_pause").transform.position = new Vector3(0, 0, -180);
				GuiMgr.btn_pause.SetActiveRecursively(false);
				}
			}		

		// Runs on every call, whether or not the game was paused above.
		chartboostShowAd();
		}

	
}
