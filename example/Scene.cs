// The host's part, as Unity would do it from the scene file: builds the objects that the scripts
// expect and hands in the public fields. No game logic.
using System.Collections.Generic;
using UnityEngine;

public static class Scene {

	// An object without a renderer: a container.
	static GameObject node(string name, GameObject parent, float x, float y){
		// The constructor registers the object in Host.objects; GameObject.Find sees it only while
		// it and its parents are active.
		GameObject g = new GameObject(name);
		if(parent != null){
			g.transform.parent = parent.transform;
		}
		// Set after the parent, so x and y are offsets from the parent; with no parent they are
		// world coordinates.
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	// A shown object; every BTN_ object is a button.
	static GameObject make(string name, GameObject parent, float x, float y){
		GameObject g = node(name, parent, x, y);
		// The renderer goes on before any behaviour, so a behaviour woken by AddComponent already
		// finds it; xManager, for one, reads renderer.material in Awake.
		g.AddComponent<Renderer>();
		if(name.StartsWith("BTN_")){
			g.AddComponent<ButtonsClass>();
		}
		return g;
	}

	// A menu on screen at the origin or hidden at y 600, its buttons in rows.
	static GameObject menu(string name, bool shown, params string[] buttons){
		// Hidden menus sit at y 600, beyond the camera's half-height of 320. They are built active
		// yet out of view, and look skips them.
		GameObject m = node(name, null, 0, shown ? 0 : 600);
		for(int i=0; i<buttons.Length; i++){
			// Five columns 120 apart from x -240 to 240, rows 80 apart going down from y 120; for
			// the 13 main-menu buttons, index 12 (BTN_droid) lands at (0, -40).
			make(buttons[i], m, -240 + 120*(i%5), 120 - 80*(i/5));
		}
		return m;
	}

	static TextMesh text(GameObject g, string s){
		TextMesh t = g.AddComponent<TextMesh>();
		t.text = s;
		return t;
	}

	/// <summary>
	/// Must run before the first Host.Frames, because MainLogic's Start gathers every fruit, coin
	/// and splash it will ever use with FindObjectsOfType, so anything made later never joins its
	/// pools. AddComponent on an active object runs Awake at once, which is why the order of steps
	/// in this method matters.
	/// </summary>
	public static void Build(){
		// Orthographic size 320 on the 640-pixel-high screen gives one world unit per pixel, so
		// the positions here read as pixels from the screen centre.
		node("Main Camera", null, 0, 0).AddComponent<Camera>().orthographicSize = 320;
		node("FPS", null, 0, 0).AddComponent<FPS_MAX>();

		// GameManager carries the audio source that MainLogic plays through its audio property,
		// and the managers, so a message sent to GameManager reaches whichever of them has the
		// method.
		GameObject gm = node("GameManager", null, 0, 0);
		gm.AddComponent<AudioSource>();
		GuiManager gui = gm.AddComponent<GuiManager>();
		gm.AddComponent<StoreManager>();
		MainLogic logic = gm.AddComponent<MainLogic>();

		node("sound_menu", null, 0, 0).AddComponent<AudioSource>();
		node("sound_game", null, 0, 0).AddComponent<AudioSource>();

		// z 5000 sets it behind the rest; look ignores z and still lists it.
		make("bkg", null, 0, 0).transform.localPosition = new Vector3(0, 0, 5000);
		// bkg_up starts hidden at y 600 and its child at local (0, 0) follows it; MainLogic's
		// showBkgUp moves bkg_up to y 0.
		logic.bkg_up_inside = make("bkg_up_inside", make("bkg_up", null, 0, 600), 0, 0);

		menu("menu_main", true, "BTN_play", "BTN_shop", "BTN_credits", "BTN_more", "BTN_sound", "BTN_score", "BTN_ach",
			"BTN_score_droid", "BTN_swarm_droid", "BTN_fs", "BTN_bp", "BTN_gr", "BTN_droid");
		// Sits outside any menu; MainLogic's Start deactivates it until the ad calls back.
		make("BTN_play_ads", null, 0, -200);
		menu("menu_modes", false, "BTN_classic", "BTN_rage", "BTN_zen");
		menu("menu_credits", false, "BTN_credits_back");

		GameObject shop = menu("menu_shop", false, "BTN_shop_back", "BTN_arrow_left", "BTN_arrow_right",
			"BTN_buy_500", "BTN_buy_addlife", "BTN_buy_noads", "BTN_buy_restore");
		text(make("shop_coins", shop, 0, 250), "").gameObject.AddComponent<xManager>();
		// x 7700 from the shop keeps these markers outside the view's half-width of 320 × 960 /
		// 640 = 480.
		make("owned_life", shop, 7700, -150).AddComponent<xManager>();
		make("owned_ads", shop, 7700, -230).AddComponent<xManager>();
		GameObject holder = node("Shop_holder", shop, 0, 0);
		// Item i goes on page i/4, 600 units apart, at -225 + 150·(i%4) within its page: i = 5
		// (BTN_shop_blades_6) sits at x 525. The names match the BTN_shop_blades_1 to 8 and
		// BTN_shop_bkg_1 to 4 that loadShop looks up.
		for(int i=0; i<12; i++){
			// Three pages of 600: blades 1-4, blades 5-8, backgrounds.
			GameObject item = make(i<8 ? "BTN_shop_blades_"+(i+1) : "BTN_shop_bkg_"+(i-7), holder, 600*(i/4) - 225 + 150*(i%4), -100);
			make("text", item, 0, -40);
			make("padlock", item, 0, 0);
		}

		GameObject over = menu("menu_gameover", false, "BTN_again", "BTN_main_menu", "BTN_twt", "BTN_fb");
		make("twitter100", over, 240, 40);
		// showGameOver writes the coin total into this TextMesh.
		text(make("text_money_total", over, 0, 200), "");
		menu("menu_pause", false, "BTN_resume").transform.localPosition = new Vector3(0, 600, -180);
		make("dark_bkg", null, 0, 600).transform.localPosition = new Vector3(0, 600, -180);
		menu("allert_buy_coins", false, "BTN_allert_cancel", "BTN_buyMoreCoins");
		menu("allert_submit_score", false, "BTN_allert_score_no", "BTN_allert_score_ok");
		// The help menus are handed to MainLogic as fields and then deactivated: GameObject.Find
		// only returns active objects, so startGame could not find menuHelp1 by name.
		logic.menuHelp1 = menu("menu_help_1", false, "BTN_next_h_1");
		logic.menuHelp2 = menu("menu_help_2", false, "BTN_next_h_2");
		logic.menuHelp3 = menu("menu_help_3", false, "BTN_next_h_3");
		logic.menuHelp1.SetActive(false);
		logic.menuHelp2.SetActive(false);
		logic.menuHelp3.SetActive(false);

		GameObject left = node("HUD_left", null, 0, 0);
		make("hud_coin", left, -280, 260);
		make("hud_kiwi", left, -280, 210);
		gui.gui_coins = text(make("gui_coins", left, -230, 260), "");
		// x = 31.4 + 30·i runs from 61.4 to 181.4; y 400 is past the view's top edge at 320 and
		// 207 is inside the view. Each marker gets a red litMaterial for xManager to light.
		for(int i=1; i<6; i++){
			// x1 stands out of view until an extra life brings it in.
			make("x"+i, left, 31.4f + 30*i, i==1 ? 400 : 207).AddComponent<xManager>().litMaterial = new Material { color = new Color(1, 0, 0, 1) };
		}
		GameObject right = node("HUD_right", null, 0, 0);
		gui.gui_score = text(make("gui_score", right, 230, 260), "");
		make("BTN_pause", right, 280, 210);

		foreach(string c in new[] { "comboGoldenFruit", "comboMoneyBag", "comboCombo", "comboRedX", "comboRedXhamster", "comboPineapple", "comboSurprise" }){
			// Combo popups wait below the view at y -600; only comboCombo gets a text child, which
			// is handed to GuiManager.
			GameObject g = make(c, null, 0, -600);
			g.AddComponent<combosClass>();
			if(c == "comboCombo"){
				gui.combosText = text(make("text", g, 0, 0), "");
			}
		}

		// Its name lacks BTN_, so make gives it no ButtonsClass and it gets one here; it starts
		// above the view.
		GameObject banner = make("banner_ipad", null, 0, 600);
		banner.AddComponent<ButtonsClass>();
		gui.banner = banner;
		gui.matBanner_iPhone = new Material();
		gui.matBanner_iPad = new Material();

		logic.blade_blue = make("blade_blue", null, 0, 0);
		logic.trail_1 = make("trail_1", null, 0, -600);
		logic.trail_2 = make("trail_2", null, 0, -600);
		logic.trail_3 = make("trail_3", null, 0, -600);
		logic.trail_4 = make("trail_4", null, 0, -600);
		logic.trail_fire = make("trail_fire", null, 0, -600);
		logic.trail_rainbow = make("trail_rainbow", null, 0, -600);
		logic.particles_bubbles = make("particles_bubbles", null, 0, -600);
		logic.particles_stars = make("particles_stars", null, 0, -600);
		logic.particles_fire = make("particles_fire", null, 0, -600);
		logic.sound_slash = new AudioClip();
		logic.sound_slash2 = new AudioClip();
		logic.sound_launch = new AudioClip();
		logic.sound_fol = new AudioClip();
		logic.sound_bonus = new AudioClip();
		logic.adAppID = "game";

		// Three whole fruits a type, each with its two halves; the hamster (12) has none.
		for(int type=0; type<14; type++){
			// 14 types × 3 gives 42 whole fruits (part 1); every type but 12 adds one half of each
			// side (part 2), 78 halves in all. Each whole fruit's part1 and part2 lists hold only
			// its own halves.
			for(int n=0; n<3; n++){
				FruitClass f = fruit("fruit"+type, type, 1);
				// Only type 10 glows; slice scores it as 10 fruits with a gold splash.
				f.glowEnabled = type == 10;
				f.part1 = new List<FruitClass>();
				f.part2 = new List<FruitClass>();
				if(type != 12){
					f.part1.Add(fruit("fruit"+type+"_half1", type, 2));
					f.part2.Add(fruit("fruit"+type+"_half2", type, 2));
				}
			}
		}
		for(int i=0; i<10; i++){
			// Ten coins wait below the view; slicing a type 9 fruit launches up to five free ones.
			make("coin", null, 0, -300).AddComponent<CoinClass>();
		}
		for(int i=0; i<6; i++){
			// Six type 1 splashes for ordinary fruit and two type 2 below for the gold fruit;
			// MainLogic's nextSplash needs at least one of each type to return.
			GameObject s = make("bkgSplash01", null, 0, -600);
			s.AddComponent<MeshFilter>().mesh.vertices = new Vector3[4];
			s.AddComponent<SplashFon>().type = 1;
		}
		for(int i=0; i<2; i++){
			// The type 2 splash keeps its mesh on the child bkgSplash02_in, while the SplashFon
			// sits on the parent.
			GameObject s = node("bkgSplash02", null, 0, -600);
			make("bkgSplash02_in", s, 0, 0).AddComponent<MeshFilter>().mesh.vertices = new Vector3[4];
			s.AddComponent<SplashFon>().type = 2;
		}

		// The ad overlay: its pieces first, since CpmbManager's Awake looks them up.
		GameObject ad = node("CpmbManager", null, 0, 0);
		ad.transform.localPosition = new Vector3(0, 0, -300);
		make("cpmb_adHolder", ad, 0, 0).AddComponent<CpmbClickRelay>();
		make("cpmb_roundLoad", ad, 0, 40);
		make("cpmb_LoadText", ad, 0, 0);
		make("cpmb_loadBack", ad, 0, 0);
		make("cpmb_adBack", ad, 0, 0);
		make("cpmb_loadBarIn", make("cpmb_loadBar", ad, -120, -100), 0, 0);
		make("cpmb_cpmbButton", ad, 0, 0).AddComponent<CpmbClickRelay>();
		make("cpmb_part", ad, 0, 0).AddComponent<CpmbAnimator>();
		ad.AddComponent<CpmbManager>();
	}

	/// <summary>
	/// Whole fruits and halves alike start below the view at y -300; part is 1 for a whole fruit
	/// and 2 for a half, the value MainLogic filters on.
	/// </summary>
	static FruitClass fruit(string name, int type, int part){
		FruitClass f = make(name, null, 0, -300).AddComponent<FruitClass>();
		f.type = type;
		f.part = part;
		return f;
	}
}
