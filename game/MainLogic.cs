/*
 * Keeps the player's progress in PlayerPrefs and runs a round on the GameManager object. Start
 * reads the saved state and gathers pools of the fruit, coin and splash components already in the
 * scene. The first Update then marks owned shop items through their ButtonsClass buttons, after
 * every Start has run. While neither menuMode nor gamePaused is set, each Update advances the
 * round's timers, launches volleys or a crazy wave from free pooled fruit and, through
 * updateSwipe, slices each whole fruit the pressed mouse passes over. Slicing scores, launches
 * halves, coins and splashes and drives GuiManager; showGameOver adds the round's coins to the
 * total and saves.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// The game manager on GameManager: loads and saves progress, runs a round (launching fruit and
/// slicing it along the swipe) and shows and hides the menus' extra buttons.
/// </summary>
public class MainLogic : MonoBehaviour {

public GuiManager GuiMgr;
public StoreManager StoreMgr;

public AudioClip sound_slash;
public AudioClip sound_slash2;
public AudioClip sound_launch;
public AudioClip sound_fol;
public AudioClip sound_bonus;

public GameObject blade_blue;
public GameObject cubeTrail;
public GameObject trail_1;
public GameObject trail_2;
public GameObject trail_3;
public GameObject trail_4;
public GameObject trail_fire;
public GameObject trail_rainbow;
public GameObject particles_bubbles;
public GameObject particles_stars;
public GameObject particles_fire;
public GameObject bkg_up_inside;
public GameObject menuHelp1;
public GameObject menuHelp2;
public GameObject menuHelp3;

// The ad overlay's app id.
public string adAppID;

public bool zen_mode;
public bool rage_mode;
public bool gamePaused;
public bool menuMode = true;
public bool firstRun = true;
public bool soundEnabled = true;
public bool inMenuCredits;
public bool shopMode;
public bool inMenuShop;
public bool bannerVisible;
public bool roundByNextpeer;
public bool adCreated;
public bool internetEnabled;
public bool twitterAllowed;
public bool additionalLife;
public bool adEnabled = true;

// 1 classic, 2 rage, 4 zen and the crazy wave (misses don't count).
public int launchMode;
public int scoreFruits;
public int scoreCoins;
public int scoreCoinsTotal;
public int activeBlade = 1;
public int activeBkg = 1;
/// <summary>
/// Index i is blade i+1 (BTN_shop_blades_ plus i+1), while activeBlade and activeBkg count from 1;
/// openedBkgs works the same way.
/// </summary>
public bool[] openedBlades = new bool[8];
public bool[] openedBkgs = new bool[4];

/// <summary>
/// Pools filled once in Start: only objects active on that first frame join, and nothing adds to
/// them later.
/// </summary>
private List<FruitClass> fruits = new List<FruitClass>();
private List<CoinClass> coins = new List<CoinClass>();
private List<SplashFon> splashes = new List<SplashFon>();
/// <summary>
/// Cursor into splashes, moved on by nextSplash.
/// </summary>
private int splashIndex;

/// <summary>
/// Found once in Start, because GameObject.Find cannot return them after showButtons has
/// deactivated them.
/// </summary>
private GameObject btnScore, btnAch, btnTwt, btnFb, btnScoreDroid, btnSwarmDroid, btnPlayAds, bkgUp;

private bool shopLoaded;
/// <summary>
/// Seconds since the last volley, compared with 1 s in rage and 1.5 s otherwise.
/// </summary>
private float launchTimer;
/// <summary>
/// Seconds of play this round; zen ends at 60.
/// </summary>
private float roundTimer;
/// <summary>
/// Seconds left of the crazy wave; while above 0 it replaces the ordinary volleys.
/// </summary>
private float crazyTimer;
private float crazyStep;
/// <summary>
/// Seconds the blade stays shown; it counts down even in menus and pauses.
/// </summary>
private float bladeTimer;

/// <summary>
/// Whether the button was down on the previous frame; lastTouch is the world point of that frame
/// and swipeSliced counts the current stroke's slices.
/// </summary>
private bool touchDown;
private Vector3 lastTouch;
private int swipeSliced;

// Splash colours of the ordinary fruit types 0 to 8.
private Color[] fruitColors = {
	new Color(1, 0, 0, 1), new Color(0.4f, 0.8f, 0, 1), new Color(1, 0.6f, 0, 1),
	new Color(1, 0.9f, 0.2f, 1), new Color(0.6f, 0, 0.6f, 1), new Color(1, 0.3f, 0.4f, 1),
	new Color(0.9f, 0.1f, 0.1f, 1), new Color(0.5f, 0.9f, 0.3f, 1), new Color(1, 0.8f, 0.5f, 1)
};
private Color goldColor = new Color(1, 0.85f, 0.2f, 1);

	// Use this for initialization
	void Start () {
		scoreCoinsTotal = PlayerPrefs.GetInt("scoreCoinsTotal", 0);
		// The first blade and background are always owned.
		for (int i=0; i<openedBlades.Length; i++){
			// Saved keys count from 0; index 0 short-circuits before PlayerPrefs is read, so the
			// first item is owned whatever was saved.
			openedBlades[i] = i==0 || PlayerPrefs.GetInt("openedBlade"+i, 0) == 1;
		}
		for (int i=0; i<openedBkgs.Length; i++){
			openedBkgs[i] = i==0 || PlayerPrefs.GetInt("openedBkg"+i, 0) == 1;
		}
		activeBlade = PlayerPrefs.GetInt("activeBlade", 1);
		activeBkg = PlayerPrefs.GetInt("activeBkg", 1);
		additionalLife = PlayerPrefs.GetInt("additionalLife", 0) == 1;
		adEnabled = PlayerPrefs.GetInt("adEnabled", 1) == 1;

		// Gives each fruit, halves included, its GameMgr link.
		foreach (FruitClass f in FindObjectsOfType(typeof(FruitClass))){
			f.GameMgr = this;
			fruits.Add(f);
		}
		foreach (CoinClass c in FindObjectsOfType(typeof(CoinClass))){
			coins.Add(c);
		}
		foreach (SplashFon s in FindObjectsOfType(typeof(SplashFon))){
			splashes.Add(s);
		}

		btnScore = GameObject.Find("BTN_score");
		btnAch = GameObject.Find("BTN_ach");
		btnTwt = GameObject.Find("BTN_twt");
		btnFb = GameObject.Find("BTN_fb");
		btnScoreDroid = GameObject.Find("BTN_score_droid");
		btnSwarmDroid = GameObject.Find("BTN_swarm_droid");
		btnPlayAds = GameObject.Find("BTN_play_ads");
		bkgUp = GameObject.Find("bkg_up");
		// Stays hidden until showAd calls showPlayAds back.
		btnPlayAds.SetActive(false);
		blade_blue.renderer.enabled = false;

		// The screen's width in units where a 4:3 screen is 64.
		GuiMgr.setLeftRightGui(48f*Screen.width/Screen.height);

		// The start-up ad keeps the main menu away until BTN_play_ads is pressed.
		if (adEnabled){
			// Moves the main menu to y 600, out of view, while the ad shows; adsToMain brings it
			// back.
			GameObject.Find("menu_main").transform.position = new Vector3(0, 600, 0);
			CpmbManager.showAd(adAppID, showPlayAds, false);
		}
	}

	void showPlayAds(){
		btnPlayAds.SetActive(true);
	}

	public void adsToMain(){
		CpmbManager.removeAd();
		btnPlayAds.SetActive(false);
		GuiMgr.swapMenus(null, GameObject.Find("menu_main"));
	}

	// Shows what was loaded once every Start has run.
	void loadShop(){
		for (int i=0; i<openedBlades.Length; i++){
			// shopButton finds each button by name, which works because menu_shop is built active
			// and only placed out of view; openBuyedItem is called for owned items only.
			if (openedBlades[i]) shopButton("BTN_shop_blades_"+(i+1)).openBuyedItem();
		}
		for (int i=0; i<openedBkgs.Length; i++){
			if (openedBkgs[i]) shopButton("BTN_shop_bkg_"+(i+1)).openBuyedItem();
		}
		if (additionalLife) shopButton("BTN_buy_addlife").buyAddLife();
		if (!adEnabled) shopButton("BTN_buy_noads").buyNoAds();

		// Calling OnMouseUp directly selects the saved blade and background as if they were
		// tapped.
		shopButton("BTN_shop_blades_"+activeBlade).OnMouseUp();
		shopButton("BTN_shop_bkg_"+activeBkg).OnMouseUp();
	}

	ButtonsClass shopButton(string name){
		return GameObject.Find(name).GetComponent<ButtonsClass>();
	}

	/// <summary>
	/// Keys and 0/1 flags mirror what Start reads; PlayerPrefs.Save writes them out.
	/// </summary>
	public void saveGame(){
		PlayerPrefs.SetInt("scoreCoinsTotal", scoreCoinsTotal);
		for (int i=0; i<openedBlades.Length; i++){
			PlayerPrefs.SetInt("openedBlade"+i, openedBlades[i] ? 1 : 0);
		}
		for (int i=0; i<openedBkgs.Length; i++){
			PlayerPrefs.SetInt("openedBkg"+i, openedBkgs[i] ? 1 : 0);
		}
		PlayerPrefs.SetInt("activeBlade", activeBlade);
		PlayerPrefs.SetInt("activeBkg", activeBkg);
		PlayerPrefs.SetInt("additionalLife", additionalLife ? 1 : 0);
		PlayerPrefs.SetInt("adEnabled", adEnabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	int modeLaunch(){
		// Zen is checked first, so with both flags set the round runs as zen (4).
		if (zen_mode) return 4;
		if (rage_mode) return 2;
		return 1;
	}

	/// <summary>
	/// Resets the round's scores and timers and fixes launchMode for the chosen mode.
	/// </summary>
	public void startGame(){
		menuMode = false;
		scoreFruits = 0;
		scoreCoins = 0;
		launchMode = modeLaunch();
		launchTimer = 0;
		roundTimer = 0;
		crazyTimer = 0;

		GuiMgr.swapMenus(GameObject.Find("menu_modes"), null);
		GuiMgr.swapMenus(GameObject.Find("menu_gameover"), null);
		GuiMgr.showGUI();
		GuiMgr.updateGUI();

		// The help pages come first; BTN_next_h_3 unpauses.
		menuHelp1.SetActiveRecursively(true);
		menuHelp1.transform.position = new Vector3(0, 0, 0);
		gamePaused = true;
	}

	public void showGameOver(){
		menuMode = true;
		GuiMgr.hideGUI();

		// The round's coins join the saved total only here, and saveGame below writes it.
		scoreCoinsTotal += scoreCoins;
		GameObject.Find("text_money_total").GetComponent<TextMesh>().text = "TOTAL COINS: " + scoreCoinsTotal;
		GuiMgr.swapMenus(null, GameObject.Find("menu_gameover"));

		showGKbuttons();
		showButtons(true, btnTwt, btnFb);
		showAndroidScore();

		// Submits once, then clears the flag so the next round does not submit again.
		if (roundByNextpeer){
			StoreMgr.nextpeerSubmitFinalScore(scoreFruits);
			roundByNextpeer = false;
		}

		GuiMgr.hideLocalBanner();
		saveGame();
	}

	// Update is called once per frame
	void Update () {

		// Runs loadShop in the first frame's Update: within a frame every Start runs before any
		// Update, so the shop buttons are set up by then.
		if (!shopLoaded){
			shopLoaded = true;
			loadShop();
		}

		// Placed before the menu check, so the blade still hides while in menus or paused.
		if (bladeTimer > 0){
			bladeTimer -= Time.deltaTime;
			if (bladeTimer <= 0){
				blade_blue.renderer.enabled = false;
			}
		}

		if (menuMode || gamePaused){
			return;
		}

		roundTimer += Time.deltaTime;
		// At a 1/60 s step, zen ends after 3600 frames of play.
		if (zen_mode && roundTimer >= 60){
			showGameOver();
			return;
		}

		// The crazy wave: one ordinary fruit every 0.2 s for 3 s.
		if (crazyTimer > 0){
			crazyTimer -= Time.deltaTime;
			crazyStep += Time.deltaTime;
			// crazyStep is set to 0, not reduced by 0.2, so the leftover time of each step is
			// dropped.
			if (crazyStep >= 0.2f){
				crazyStep = 0;
				FruitClass f = freeFruit(false);
				// If no fruit of the drawn type is free, this step launches nothing.
				if (f) f.launchFruitCrazy(Random.value*400 - 200);
			}
			if (crazyTimer <= 0){
				// Goes back to the mode's own launchMode once the wave is over.
				launchMode = modeLaunch();
			}
		}else{
			launchTimer += Time.deltaTime;
			if (launchTimer >= (rage_mode ? 1f : 1.5f)){
				launchTimer = 0;
				launchVolley();
			}
		}

		updateSwipe();
	}

	void launchVolley(){
		// 1 to 3 fruit, each count equally likely.
		int count = 1 + (int)(Random.value*3);

		for (int i=0; i<count; i++){
			// Each fruit is special with a chance of 1 in 8.
			FruitClass f = freeFruit(Random.value < 0.125f);
			if (!f) continue;

			// A single fruit gets a random x in [-200, 200); several are spread evenly over that
			// range: three give -200, 0 and 200, two give -200 and 200. A lone fruit outside rage
			// calls launchFruit() and does not use x.
			float x = count == 1 ? Random.value*400 - 200 : -200 + 400f*i/(count-1);
			if (rage_mode){
				f.launchFruitCrazy(x);
			}else if (count == 1){
				f.launchFruit();
			}else{
				f.launchFruit(x);
			}
		}
		// Plays once per volley, even if no fruit was free.
		audio.PlayOneShot(sound_launch);
	}

	// A free whole fruit: a special (types 9 to 13, no hamster in zen) or an ordinary one.
	FruitClass freeFruit(bool special){
		// Ordinary types are 0 to 8 and specials 9 to 13; in zen a drawn 12 becomes 13, so type 13
		// comes twice as often there.
		int type = (int)(Random.value*9);
		if (special){
			type = 9 + (int)(Random.value*5);
			if (zen_mode && type == 12) type = 13;
		}

		// Returns the first free whole fruit of exactly that type; with all three in use the
		// result is null and no other type is tried.
		foreach (FruitClass f in fruits){
			if (f.type == type && f.part == 1 && !f.inUse) return f;
		}
		return null;
	}

	void updateSwipe(){

		if (Input.GetMouseButton(0)){
			// With the scene's camera at the origin and one unit per pixel, screen (480, 320) maps
			// to world (0, 0).
			Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (cubeTrail) cubeTrail.transform.position = new Vector3(p.x, p.y, cubeTrail.transform.position.z);

			if (!touchDown){
				// The first frame of a press only records the point, because there is no segment
				// yet to give a cut angle.
				swipeSliced = 0;
			}else{
				// The direction of the move since the previous frame, in radians; slice turns it
				// into the directions of the halves.
				float angle = Mathf.Atan2(p.y - lastTouch.y, p.x - lastTouch.x);
				float aspect = (float)Screen.width/Screen.height;
				foreach (FruitClass f in fruits){
					// Only whole fruit in flight are tested, and checkHit gets this frame's point
					// only, not the segment.
					if (f.part == 1 && f.inUse && f.canBeSliced && f.checkHit(p.x, p.y, aspect)){
						slice(f, angle);
					}
				}
			}
			lastTouch = p;
			touchDown = true;

		}else if (touchDown){
			touchDown = false;
			// A stroke of 3 or more non-hamster slices adds swipeSliced again as a bonus: four
			// ordinary fruit give 4 in slice plus 4 here, 8 in all.
			if (swipeSliced >= 3){
				GuiMgr.showComboCombo(lastTouch.x, lastTouch.y, swipeSliced);
				scoreFruits += swipeSliced;
				GuiMgr.updateGUI();
			}
		}
	}

	void slice(FruitClass f, float angle){
		// Effects appear at the fruit's last recorded position.
		float x = f.lastX;
		float y = f.lastY;

		if (f.type == 12){
			// The hamster: a red X at it, and it counts as a miss.
			GuiMgr.showRedXhamster(x, y);
			GuiMgr.addFoll();
			// Returns before the stroke count and the halves, so the hamster adds nothing to a
			// combo.
			return;
		}
		swipeSliced++;

		// The halves leave at right angles to the cut, one on each side, scaled like the whole
		// fruit.
		FruitClass half = freePart(f.part1);
		if (half) half.launchPart(x, y, angle + Mathf.PI/2, f.scaleMod);
		half = freePart(f.part2);
		if (half) half.launchPart(x, y, angle - Mathf.PI/2, f.scaleMod);

		if (f.type < 9){
			scoreFruits++;
			GuiMgr.rotateKiwi();
			// fruitColors is indexed by type, so it covers exactly types 0 to 8.
			nextSplash(1).addSplash(x, y, angle, fruitColors[f.type]);
		}else if (f.type == 9){
			// Launches up to five coins that are not in use; the score still rises by 5 if fewer
			// are free.
			for (int i=0, n=0; i<coins.Count && n<5; i++){
				if (!coins[i].inUse){
					coins[i].launchCoin(x, y);
					n++;
				}
			}
			scoreCoins += 5;
			GuiMgr.rotateCoin();
			GuiMgr.showComboMoney(x, y);
		}else if (f.type == 10){
			scoreFruits += 10;
			GuiMgr.showComboGold(x, y);
			nextSplash(2).addSplash(x, y, angle, goldColor);
		}else if (f.type == 11){
			GuiMgr.showComboCrazy(x, y);
			// Starts a 3 s wave; Update launches fruit from it and then restores launchMode.
			crazyTimer = 3;
			crazyStep = 0;
			launchMode = 4;
		}else{
			// Only type 13 reaches here, since type 12 returned above.
			GuiMgr.showSurprise(x, y);
			GuiMgr.restoreFoll();
		}

		if (Random.value > .5){
			audio.PlayOneShot(sound_slash);
		}else{
			audio.PlayOneShot(sound_slash2);
		}
		GuiMgr.updateGUI();
	}

	FruitClass freePart(List<FruitClass> parts){
		foreach (FruitClass p in parts){
			// Scene gives each list one half, so null means that half is still in use.
			if (!p.inUse) return p;
		}
		return null;
	}

	SplashFon nextSplash(int type){
		// Round robin from the last splash handed out, skipping splashes of the other type; the
		// pool must hold at least one splash of the asked type for the loop to end.
		do {
			splashIndex = (splashIndex+1) % splashes.Count;
		} while (splashes[splashIndex].type != type);
		return splashes[splashIndex];
	}

	void showButtons(bool show, GameObject a, GameObject b){
		// Acts on the objects held since Start, which stay reachable after they are deactivated.
		a.SetActiveRecursively(show);
		b.SetActiveRecursively(show);
	}

	public void hideGKbuttons(){ showButtons(false, btnScore, btnAch); }
	public void showGKbuttons(){ showButtons(true, btnScore, btnAch); }
	public void hideTWbuttons(){ showButtons(false, btnTwt, btnFb); }
	public void hideAndroidScore(){ showButtons(false, btnScoreDroid, btnSwarmDroid); }
	public void showAndroidScore(){ showButtons(true, btnScoreDroid, btnSwarmDroid); }

	public void hideBkgUp(){
		// Keeps z; y 600 is out of view and y 0 is in it.
		bkgUp.transform.position = new Vector3(0, 600, bkgUp.transform.position.z);
	}

	public void showBkgUp(){
		bkgUp.transform.position = new Vector3(0, 0, bkgUp.transform.position.z);
	}

	// Shows the blade, turned by angle degrees, for half a second.
	public void showBlade(float angle){
		blade_blue.transform.rotation = Quaternion.Euler(0, 0, angle);
		blade_blue.renderer.enabled = true;
		bladeTimer = 0.5f;
	}

	/// <summary>
	/// Only the given object stays active; null turns all three off.
	/// </summary>
	void setParticles(GameObject on){
		particles_bubbles.SetActiveRecursively(particles_bubbles == on);
		particles_stars.SetActiveRecursively(particles_stars == on);
		particles_fire.SetActiveRecursively(particles_fire == on);
	}

	public void setBladesNoParticles(){ setParticles(null); }
	public void setBladeBubbles(){ setParticles(particles_bubbles); }
	public void setBladesStars(){ setParticles(particles_stars); }
	public void setBladesFire(){ setParticles(particles_fire); }

	public void soundOFF(){
		// AudioListener.volume mutes or restores every sound at once.
		AudioListener.volume = 0;
	}

	public void soundON(){
		AudioListener.volume = 1;
	}

	public void playFolSound(){
		audio.PlayOneShot(sound_fol);
	}

	public void playBonusSound(){
		audio.PlayOneShot(sound_bonus);
	}

	// A screen of 4:3 or squarer.
	public bool isPad(){
		// 1024×768 gives 1.33 and counts as a pad; the 960×640 default gives 1.5 and does not.
		return (float)Screen.width/Screen.height <= 4f/3f;
	}

	public void openSponsorLink(){
		Application.OpenURL(ButtonsClass.wwwGRString);
	}

	public void showLeaderboard(){
		StoreMgr.showLeaderboard();
	}

	public void showAchievements(){
		NativePlugin.Call("showAchievements");
	}

	public void addMobclixBanner(){
		if (adEnabled){
			GuiMgr.showLocalBanner();
		}
	}
}
