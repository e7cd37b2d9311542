/*
 * Handles clicks on 3D menu and shop buttons, with one component shared by many buttons and the
 * work chosen by the GameObject's name. Start caches the button's original scale and finds the
 * MainLogic on the "GameManager" object, along with its GuiMgr. Hovering and pressing enlarge the
 * button by 10%, and leaving restores it. OnMouseUp runs a chain of independent name checks, and
 * since the names are distinct at most one block acts. Most blocks show or hide panels by moving
 * them (the origin is on screen; y=600 or x=±800 is off screen), set flags on MainLogic, or call
 * its store helpers. Shop items are bought and equipped in one click: a locked item with enough
 * coins goes through buyItem first, then the unlocked item is applied.
 */
using UnityEngine;

/// <summary>
/// One instance sits on each clickable button, and the instance's own name decides what a release
/// does.
/// </summary>
public class ButtonsClass : MonoBehaviour {
    /// <summary>
    /// Original scale, cached in Start so hover and press always scale from the base size and never
    /// compound.
    /// </summary>
    float xScale;
    float yScale;
    float zScale;

    int overCounter;
    /// <summary>
    /// Filled in Start, and filled again in OnMouseUp if it is still null at that point.
    /// </summary>
    GuiManager GuiMgr;
    public MainLogic GameMgr;

    /// <summary>
    /// Set only when a press begins on BTN_pause, and cleared at the end of every OnMouseUp. A
    /// release on BTN_pause therefore toggles pause only after a matching OnMouseDown.
    /// </summary>
    bool pausePressIn;
    bool friendsBtn;

    Vector3 aangle = new Vector3(-90f, -90f, 90f);
    float rotTimer;
    float rotPover = 10f;

    string wwwFreeSString   = "http://sponsor-a.example/?utm_source=Games&utm_medium=FruitSlasher3DEX";
    public static string wwwGRString = "http://www.publisher.example/?utm_source=Games&utm_medium=FruitSlasher3DEX";
    string wwwBeetleString  = "http://www.partner-b.example/?utm_source=Games&utm_medium=FruitSlasher3DEX";

    // Use this for initialization
    void Start () {
        // The three axes are stored separately and multiplied by 1.1 later. A base scale of 2
        // becomes 2.2 on hover, and stays 2.2 however many times the pointer enters.
        xScale = gameObject.transform.localScale.x;
        yScale = gameObject.transform.localScale.y;
        zScale = gameObject.transform.localScale.z;

        // Both lookups need an object named "GameManager" that carries MainLogic. If either is
        // missing, GameObject.Find or GetComponent returns null and the member access throws.
        GuiMgr = GameObject.Find("GameManager").GetComponent<MainLogic>().GuiMgr;
        GameMgr = GameObject.Find("GameManager").GetComponent<MainLogic>();
    }
    
    void OnMouseDown() {
        // The press gives the same 110% size as hover. OnMouseExit is what returns the button to
        // the cached base scale.
        gameObject.transform.localScale = new Vector3(xScale*1.1f, yScale*1.1f, zScale*1.1f);
        overCounter = 0;

        // Of all the buttons, only the pause button records that a press started on it.
        if (this.gameObject.name == "BTN_pause"){
            pausePressIn = true;
        }
    }

    void OnMouseEnter() {
        gameObject.transform.localScale = new Vector3(xScale*1.1f, yScale*1.1f, zScale*1.1f);
    }

    void OnMouseExit() {
        gameObject.transform.localScale = new Vector3(xScale, yScale, zScale);
    }
    
    public void OnMouseUp() {

        // Unity's bool conversion is false for a null or destroyed object, so the lookup runs
        // again whenever the cached GuiMgr is unusable.
        if (!GuiMgr){
            GuiMgr = GameObject.Find("GameManager").GetComponent<MainLogic>().GuiMgr;
        }

            
        // Play does not start a round. It swaps the main menu for the mode-select menu.
        if (this.gameObject.name == "BTN_play"){
            GuiMgr.swapMenus(GameObject.Find ("menu_main"), GameObject.Find ("menu_modes"));
            GameMgr.StoreMgr.iRateShow();
        }

        

        if (this.gameObject.name == "BTN_play_ads"){
            GameMgr.adsToMain();
        }

        // Each of the three mode buttons sets zen_mode and rage_mode before calling startGame.
        // Classic leaves both false, rage sets only rage_mode and zen sets only zen_mode, so at
        // most one flag is ever true. They then hide the score and social buttons for play.
        if (this.gameObject.name == "BTN_classic"){
            GameMgr.zen_mode = false;
            GameMgr.rage_mode = false;
            Debug.Log ("PLAY PRESSED");
            GameObject.Find ("GameManager").GetComponent<MainLogic>().startGame();

            GameMgr.hideGKbuttons();
            GameMgr.hideTWbuttons();

            GameMgr.hideAndroidScore();
        }

        if (this.gameObject.name == "BTN_rage"){
            GameMgr.zen_mode = false;
            GameMgr.rage_mode = true;
            Debug.Log ("PLAY PRESSED");
            GameObject.Find ("GameManager").GetComponent<MainLogic>().startGame();

            GameMgr.hideGKbuttons();
            GameMgr.hideTWbuttons();

            GameMgr.hideAndroidScore();
        }

        if (this.gameObject.name == "BTN_zen"){
            GameMgr.zen_mode = true;
            GameMgr.rage_mode = false;
            Debug.Log ("PLAY PRESSED");
            GameObject.Find ("GameManager").GetComponent<MainLogic>().startGame();

            GameMgr.hideGKbuttons();
            GameMgr.hideTWbuttons();

            GameMgr.hideAndroidScore();
        }


        // inMenuCredits follows which of the two panels the swap has just shown. The back button
        // clears it again.
        if (this.gameObject.name == "BTN_credits"){
            GuiMgr.swapMenus(GameObject.Find ("menu_main"), GameObject.Find ("menu_credits"));
            GameMgr.inMenuCredits = true;
        }
        if (this.gameObject.name == "BTN_credits_back"){
            GuiMgr.swapMenus(GameObject.Find ("menu_credits"), GameObject.Find ("menu_main"));
            GameMgr.inMenuCredits = false;
        }


        // Leaving the shop clears shopMode and calls saveGame once. This comes after in-shop
        // purchases have changed scoreCoinsTotal and the opened arrays, and before the menu swap
        // and the return of the score buttons.
        if (this.gameObject.name == "BTN_shop_back"){
            GameMgr.shopMode = false;
            GameMgr.saveGame();
            GuiMgr.swapMenus(GameObject.Find ("menu_shop"), GameObject.Find ("menu_main"));

            GameMgr.showGKbuttons();
            GameMgr.showAndroidScore();
            GameMgr.hideBkgUp();

            GameMgr.inMenuShop = false;
        }

        // The coin display is refreshed before the shop appears. The game-over panel is pushed to
        // x=800 so it is out of the way, then the menus swap and the shop flags are set.
        if (this.gameObject.name == "BTN_shop") {
            GuiMgr.updateShopCoins();
            GameObject.Find("menu_gameover").transform.position = new Vector3(800, 0, 0);
            GuiMgr.swapMenus(GameObject.Find ("menu_main"), GameObject.Find ("menu_shop"));
            GameMgr.hideGKbuttons();
            GameMgr.hideTWbuttons();

            GameMgr.shopMode = true;
            GameMgr.hideAndroidScore();
            GameMgr.showBkgUp();

            GameMgr.inMenuShop = true;
        }


        if (this.gameObject.name == "BTN_more"){
            GameMgr.openSponsorLink();
        }

        // Replay calls startGame without touching zen_mode or rage_mode, so the previously chosen
        // mode carries over.
        if (this.gameObject.name == "BTN_again"){
            GameObject.Find ("GameManager").GetComponent<MainLogic>().startGame();

            GameMgr.hideGKbuttons();
            GameMgr.hideTWbuttons();
            GameMgr.hideAndroidScore();
        }

        if (this.gameObject.name == "BTN_main_menu"){
            GameMgr.hideTWbuttons();
            GuiMgr.swapMenus(GameObject.Find ("menu_gameover"), GameObject.Find ("menu_main"));
        }

        // The shop holder pages in steps of 600 and is clamped to the range [-1200, 0], which
        // gives pages at 0, -600 and -1200. Left adds 600 and clamps at 0: from -600 it reaches 0
        // and the left arrow is dimmed to grey at 30% alpha; from 0 it would reach 600 and is
        // clamped back. Moving left always makes the right arrow opaque white again. iTween then
        // slides the holder to the new x over 0.25 seconds.
        if (this.gameObject.name == "BTN_arrow_left"){
            GuiMgr.shopHolderPosX += 600;
            if (GuiMgr.shopHolderPosX > 0){
                GuiMgr.shopHolderPosX = 0;
            }

            if (GuiMgr.shopHolderPosX == 0){
                GameObject.Find ("BTN_arrow_left").renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.3f);
            }
            GameObject.Find ("BTN_arrow_right").renderer.material.color = new Color(1, 1, 1, 1);

            iTween.MoveTo(GameObject.Find("Shop_holder"), new Vector3(GuiMgr.shopHolderPosX, 0, 0), 0.25f);
        }

        // This mirrors the left arrow. Right subtracts 600 and clamps at -1200, dims itself when
        // it reaches -1200, and always restores the left arrow.
        if (this.gameObject.name == "BTN_arrow_right"){
            GuiMgr.shopHolderPosX -= 600;
            if (GuiMgr.shopHolderPosX < -1200){
                GuiMgr.shopHolderPosX = -1200;
            }

            if (GuiMgr.shopHolderPosX == -1200){
                GameObject.Find ("BTN_arrow_right").renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.3f);
            }
            GameObject.Find ("BTN_arrow_left").renderer.material.color = new Color(1, 1, 1, 1);

            iTween.MoveTo(GameObject.Find("Shop_holder"), new Vector3(GuiMgr.shopHolderPosX, 0, 0), 0.25f);
        }

        // BTN_resume toggles unconditionally, while BTN_pause needs the press flag. Pausing brings
        // dark_bkg and menu_pause to the origin at z=-180 and deactivates the pause button.
        // Unpausing sends both to y=600 and reactivates the button.
        if ((this.gameObject.name == "BTN_pause" && pausePressIn) || this.gameObject.name == "BTN_resume"){
            GameMgr.gamePaused = !GameMgr.gamePaused;

            if (GameMgr.gamePaused){
                GameObject.Find("dark_bkg").transform.position  = new Vector3(0, 0, -180);
                GameObject.Find("menu_pause").transform.position  = new Vector3(0, -600, -180);
                GameObject.Find("menu_pause").transform.position  = new Vector3(0, 0, -180);

                GuiMgr.btn_pause.SetActiveRecursively(false);
            }else{
                GameObject.Find("dark_bkg").transform.position  = new Vector3(0, 600, -180);
                GameObject.Find("menu_pause").transform.position  = new Vector3(0, 600, -180);
                GuiMgr.btn_pause.SetActiveRecursively(true);
            }



        }


        // Each store button hands the request straight to StoreMgr, and the outcome is handled
        // there.
        if (this.gameObject.name == "BTN_buy_500"){
            GameMgr.StoreMgr.buy5000coins();
        }

        if (this.gameObject.name == "BTN_buy_addlife"){
            GameMgr.StoreMgr.buyAddLife();
        }
        if (this.gameObject.name == "BTN_buy_noads"){
            GameMgr.StoreMgr.buyNoAds();
        }
        if (this.gameObject.name == "BTN_buy_restore"){
            GameMgr.StoreMgr.restorePurchases();
        }


        // Blade 1 has no ownership check. The blade material is used as an atlas: scale (.75, .04)
        // shows a strip 4% of the texture high, and offset y .96 picks the strip from .96 to 1.0.
        // Blades 2 to 4 step down to .88, .80 and .72. showBlade receives a random angle from 0 to
        // 360, since Random.value lies in [0, 1]. Exactly one trail is left active, cubeTrail
        // points at it, and activeBlade records the blade number.
        if (this.gameObject.name == "BTN_shop_blades_1") {
            GameMgr.blade_blue.renderer.material.mainTextureScale   = new Vector2(.75f, .04f);
            GameMgr.blade_blue.renderer.material.mainTextureOffset  = new Vector2(0, .96f);
            GameMgr.showBlade (Random.value * 360);

            GameMgr.trail_1.SetActiveRecursively(true);
            GameMgr.trail_2.SetActiveRecursively(false);
            GameMgr.trail_3.SetActiveRecursively(false);
            GameMgr.trail_4.SetActiveRecursively(false);
            GameMgr.trail_fire.SetActiveRecursively(false);
            GameMgr.trail_rainbow.SetActiveRecursively(false);
            GameMgr.cubeTrail = GameMgr.trail_1;
            GameMgr.setBladesNoParticles();
            GameMgr.activeBlade = 1;

            playSlashSound();
        }

        // openedBlades uses the blade number minus one. If the blade is locked and scoreCoinsTotal
        // is at least the price, buyItem charges it and the flag is set. Otherwise the coin alert
        // appears. The second check reads the flag again, so a fresh purchase is equipped in the
        // same click. With 1500 coins, blade 2 leaves 500 and is equipped; with 800 coins only the
        // alert shows and nothing changes.
        if (this.gameObject.name == "BTN_shop_blades_2") {
            if (!GameMgr.openedBlades[1]){
                if (GameMgr.scoreCoinsTotal >= 1000){
                    buyItem(1000);  GameMgr.openedBlades[1] = true;
                }else{
                    showAllert();
                }
            }

            if (GameMgr.openedBlades[1]){
                GameMgr.blade_blue.renderer.material.mainTextureScale   = new Vector2(.75f, .04f);
                GameMgr.blade_blue.renderer.material.mainTextureOffset  = new Vector2(0, .88f);
                GameMgr.showBlade (Random.value * 360);
            
                GameMgr.trail_1.SetActiveRecursively(false);
                GameMgr.trail_2.SetActiveRecursively(true);
                GameMgr.trail_3.SetActiveRecursively(false);
                GameMgr.trail_4.SetActiveRecursively(false);
                  GameMgr.trail_fire.SetActiveRecursively(false);
                  GameMgr.trail_rainbow.SetActiveRecursively(false);
                GameMgr.cubeTrail = GameMgr.trail_2;
                GameMgr.setBladesNoParticles();
                GameMgr.activeBlade = 2;

                playSlashSound();
            }
        }

        if (this.gameObject.name == "BTN_shop_blades_3") {
            if (!GameMgr.openedBlades[2]){
                if (GameMgr.scoreCoinsTotal >= 1000){
                    buyItem(1000);  GameMgr.openedBlades[2] = true;
                }else{
                    showAllert();
                }
            }

            if (GameMgr.openedBlades[2]){
                GameMgr.blade_blue.renderer.material.mainTextureScale   = new Vector2(.75f, .05f);
                GameMgr.blade_blue.renderer.material.mainTextureOffset  = new Vector2(0, .8f);
                GameMgr.showBlade (Random.value * 360);

                GameMgr.trail_1.SetActiveRecursively(false);
                GameMgr.trail_2.SetActiveRecursively(false);
                GameMgr.trail_3.SetActiveRecursively(true);
                GameMgr.trail_4.SetActiveRecursively(false);
                  GameMgr.trail_fire.SetActiveRecursively(false);
                  GameMgr.trail_rainbow.SetActiveRecursively(false);
                GameMgr.cubeTrail = GameMgr.trail_3;
                GameMgr.setBladesNoParticles();
                GameMgr.activeBlade = 3;

                playSlashSound();
            }
        }

        if (this.gameObject.name == "BTN_shop_blades_4") {

            if (!GameMgr.openedBlades[3]){
                if (GameMgr.scoreCoinsTotal >= 1000){
                    buyItem(1000);  GameMgr.openedBlades[3] = true;
                }else{
                    showAllert();
                }
            }

            if (GameMgr.openedBlades[3]){
                GameMgr.blade_blue.renderer.material.mainTextureScale   = new Vector2(.75f, .05f);
                GameMgr.blade_blue.renderer.material.mainTextureOffset  = new Vector2(0, .72f);
                GameMgr.showBlade (Random.value * 360);

                GameMgr.trail_1.SetActiveRecursively(false);
                GameMgr.trail_2.SetActiveRecursively(false);
                GameMgr.trail_3.SetActiveRecursively(false);
                GameMgr.trail_4.SetActiveRecursively(true);
                  GameMgr.trail_fire.SetActiveRecursively(false);
                  GameMgr.trail_rainbow.SetActiveRecursively(false);
                GameMgr.cubeTrail = GameMgr.trail_4;
                GameMgr.setBladesNoParticles();
                GameMgr.activeBlade = 4;

                playSlashSound();
            }
        }

        // From blade 5 onward the price is 2000. This blade reuses blade 4's atlas strip but
        // activates the rainbow trail.
        if (this.gameObject.name == "BTN_shop_blades_5") {

            if (!GameMgr.openedBlades[4]){
                if (GameMgr.scoreCoinsTotal >= 2000){
                    buyItem(2000);  GameMgr.openedBlades[4] = true;
                }else{
                    showAllert();
                }
            }

            if (GameMgr.openedBlades[4]){
                GameMgr.blade_blue.renderer.material.mainTextureScale   = new Vector2(.75f, .05f);
                GameMgr.blade_blue.renderer.material.mainTextureOffset  = new Vector2(0, .72f);
                GameMgr.showBlade (Random.value * 360);

                GameMgr.trail_1.SetActiveRecursively(false);
                GameMgr.trail_2.SetActiveRecursively(false);
                GameMgr.trail_3.SetActiveRecursively(false);
                GameMgr.trail_4.SetActiveRecursively(false);
                  GameMgr.trail_fire.SetActiveRecursively(false);
                  GameMgr.trail_rainbow.SetActiveRecursively(true);
                GameMgr.cubeTrail = GameMgr.trail_rainbow;
                GameMgr.setBladesNoParticles();
                GameMgr.activeBlade = 5;

                playSlashSound();
            }
        }

        // Blade 6 reuses blade 1's strip and trail_1. It differs only in calling setBladeBubbles
        // instead of setBladesNoParticles.
        if (this.gameObject.name == "BTN_shop_blades_6") {

            if (!GameMgr.openedBlades[5]){
                if (GameMgr.scoreCoinsTotal >= 2000){
                    buyItem(2000);  GameMgr.openedBlades[5] = true;
                }else{
                    showAllert();
                }
            }

            if (GameMgr.openedBlades[5]){
                GameMgr.blade_blue.renderer.material.mainTextureScale   = new Vector2(.75f, .04f);
                GameMgr.blade_blue.renderer.material.mainTextureOffset  = new Vector2(0, .96f);

                GameMgr.showBlade (Random.value * 360);

                GameMgr.trail_1.SetActiveRecursively(true);
                GameMgr.trail_2.SetActiveRecursively(false);
                GameMgr.trail_3.SetActiveRecursively(false);
                GameMgr.trail_4.SetActiveRecursively(false);
                  GameMgr.trail_fire.SetActiveRecursively(false);
                  GameMgr.trail_rainbow.SetActiveRecursively(false);
                GameMgr.cubeTrail = GameMgr.trail_1;
                GameMgr.setBladeBubbles();
                GameMgr.activeBlade = 6;

                playSlashSound();
            }

        }

        // Blade 7 uses the same strip and trail_4 as blade 4, with the star particle setting.
        if (this.gameObject.name == "BTN_shop_blades_7") {

            if (!GameMgr.openedBlades[6]){
                if (GameMgr.scoreCoinsTotal >= 2000){
                    buyItem(2000);  GameMgr.openedBlades[6] = true;
                }else{
                    showAllert();
                }
            }

            if (GameMgr.openedBlades[6]){
                GameMgr.blade_blue.renderer.material.mainTextureScale   = new Vector2(.75f, .05f);
                GameMgr.blade_blue.renderer.material.mainTextureOffset  = new Vector2(0, .72f);
                GameMgr.showBlade (Random.value * 360);

                GameMgr.trail_1.SetActiveRecursively(false);
                GameMgr.trail_2.SetActiveRecursively(false);
                GameMgr.trail_3.SetActiveRecursively(false);
                GameMgr.trail_4.SetActiveRecursively(true);
                GameMgr.trail_fire.SetActiveRecursively(false);
                GameMgr.trail_rainbow.SetActiveRecursively(false);
                GameMgr.cubeTrail = GameMgr.trail_4;
                GameMgr.setBladesStars();
                GameMgr.activeBlade = 7;

                playSlashSound();
            }
        }

        // Blade 8 pairs the fire trail with the fire particle setting.
        if (this.gameObject.name == "BTN_shop_blades_8") {

            if (!GameMgr.openedBlades[7]){
                if (GameMgr.scoreCoinsTotal >= 2000){
                    buyItem(2000);  GameMgr.openedBlades[7] = true;
                }else{
                    showAllert();
                }
            }

            if (GameMgr.openedBlades[7]){
                GameMgr.blade_blue.renderer.material.mainTextureScale   = new Vector2(.75f, .05f);
                GameMgr.blade_blue.renderer.material.mainTextureOffset  = new Vector2(0, .72f);
                GameMgr.showBlade (Random.value * 360);

                GameMgr.trail_1.SetActiveRecursively(false);
                GameMgr.trail_2.SetActiveRecursively(false);
                GameMgr.trail_3.SetActiveRecursively(false);
                GameMgr.trail_4.SetActiveRecursively(false);
                GameMgr.trail_fire.SetActiveRecursively(true);
                GameMgr.trail_rainbow.SetActiveRecursively(false);
                GameMgr.cubeTrail = GameMgr.trail_fire;
                GameMgr.setBladesFire();
                GameMgr.activeBlade = 8;

                playSlashSound();
            }
        }

        // The background texture is a 2×2 atlas: scale (.5, .5) shows one quarter, and the offset
        // picks it. Background 1 is (0, .5), 2 is (.5, .5), 3 is (0, 0) and 4 is (.5, 0). "bkg"
        // and bkg_up_inside always receive the same values, so the two stay matched. Background 1
        // is free.
        if (this.gameObject.name == "BTN_shop_bkg_1") {
            GameObject.Find ("bkg").renderer.material.mainTextureScale   = new Vector2(.5f, .5f);
            GameObject.Find ("bkg").renderer.material.mainTextureOffset  = new Vector2(0, .5f);

            GameMgr.bkg_up_inside.renderer.material.mainTextureScale = new Vector2(.5f, .5f);
            GameMgr.bkg_up_inside.renderer.material.mainTextureOffset = new Vector2(0, .5f);

            GameMgr.activeBkg = 1;

            playLaunchSound();
        }

        if (this.gameObject.name == "BTN_shop_bkg_2") {
            Debug.Log ("Mouse Up: BTN_shop_bkg_2");
            Debug.Log ("GameMgr.openedBkgs[1] opened: " + GameMgr.openedBkgs[1]);
            // openedBkgs follows the same rules as openedBlades, index equal to background number
            // minus one, at a price of 1000.
            if (!GameMgr.openedBkgs[1]){
                if (GameMgr.scoreCoinsTotal >= 1000){
                    buyItem(1000);  GameMgr.openedBkgs[1] = true;
                }else{
                    showAllert();
                }
            }

            if (GameMgr.openedBkgs[1]){
                GameObject.Find ("bkg").renderer.material.mainTextureScale   = new Vector2(.5f, .5f);
                GameObject.Find ("bkg").renderer.material.mainTextureOffset  = new Vector2(.5f, .5f);

                GameMgr.bkg_up_inside.renderer.material.mainTextureScale = new Vector2(.5f, .5f);
                GameMgr.bkg_up_inside.renderer.material.mainTextureOffset = new Vector2(.5f, .5f);

                GameMgr.activeBkg = 2;

                playLaunchSound();
            }
        }

        if (this.gameObject.name == "BTN_shop_bkg_3") {

            if (!GameMgr.openedBkgs[2]){
                if (GameMgr.scoreCoinsTotal >= 1000){
                    buyItem(1000);  GameMgr.openedBkgs[2] = true;
                }else{
                    showAllert();
                }
            }

            if (GameMgr.openedBkgs[2]){
                GameObject.Find ("bkg").renderer.material.mainTextureScale   = new Vector2(.5f, .5f);
                GameObject.Find ("bkg").renderer.material.mainTextureOffset  = new Vector2(0, 0);

                GameMgr.bkg_up_inside.renderer.material.mainTextureScale = new Vector2(.5f, .5f);
                GameMgr.bkg_up_inside.renderer.material.mainTextureOffset = new Vector2(0, 0);
                GameMgr.activeBkg = 3;

                playLaunchSound();
            }
        }

        if (this.gameObject.name == "BTN_shop_bkg_4") {

            if (!GameMgr.openedBkgs[3]){
                if (GameMgr.scoreCoinsTotal >= 1000){
                    buyItem(1000);  GameMgr.openedBkgs[3] = true;
                }else{
                    showAllert();
                }
            }

            if (GameMgr.openedBkgs[3]){
                GameObject.Find ("bkg").renderer.material.mainTextureScale   = new Vector2(.5f, .5f);
                GameObject.Find ("bkg").renderer.material.mainTextureOffset  = new Vector2(.5f, 0);
                GameMgr.bkg_up_inside.renderer.material.mainTextureScale = new Vector2(.5f, .5f);
                GameMgr.bkg_up_inside.renderer.material.mainTextureOffset = new Vector2(.5f, 0);

                GameMgr.activeBkg = 4;

                playLaunchSound();
            }
        }

        // Dismissing the coin alert puts both the dim layer and the alert back at y=600.
        if (this.gameObject.name == "BTN_allert_cancel") {
                GameObject.Find("dark_bkg").transform.position = new Vector3(0, 600, -180);
                GameObject.Find("allert_buy_coins").transform.position = new Vector3(0, 600, 0);
        }

        // The alert is closed before the coin purchase starts, so the store flow is not covered by
        // the alert.
        if (this.gameObject.name == "BTN_buyMoreCoins") {
                GameObject.Find("dark_bkg").transform.position = new Vector3(0, 600, -180);
                GameObject.Find("allert_buy_coins").transform.position = new Vector3(0, 600, 0);

                GameMgr.StoreMgr.buy5000coins();
        }
        if (this.gameObject.name == "BTN_allert_score_no") {
                GameObject.Find("dark_bkg").transform.position = new Vector3(0, 600, -180);
                GameObject.Find("allert_submit_score").transform.position = new Vector3(0, 600, 0);
        }
        if (this.gameObject.name == "BTN_allert_score_ok") {
        }



        // Help pages advance by activating the next page, placing it at x=800, moving the current
        // page to x=-800, and then setting the next page to the origin.
        if (this.gameObject.name == "BTN_next_h_1") {
            GameMgr.menuHelp2.SetActiveRecursively(true);
            GameMgr.menuHelp2.transform.position  = new Vector3(800, 0, 0);
            GameMgr.menuHelp1.transform.position  = new Vector3(-800, 0, 0);
            GameMgr.menuHelp2.transform.position  = new Vector3(0, 0, 0);
        }
        // Page 2 to 3 also deactivates page 1, which by now is already at x=-800.
        if (this.gameObject.name == "BTN_next_h_2") {
            GameMgr.menuHelp1.SetActiveRecursively(false);
            GameMgr.menuHelp3.SetActiveRecursively(true);
            GameMgr.menuHelp3.transform.position  = new Vector3(800, 0, 0);
            GameMgr.menuHelp2.transform.position  = new Vector3(-800, 0, 0);
            GameMgr.menuHelp3.transform.position  = new Vector3(0, 0, 0);
        }
        // The last page deactivates page 2, moves page 3 away and unpauses. On the first run it
        // only clears firstRun; on later runs it calls GameMgr's banner-adding method.
        if (this.gameObject.name == "BTN_next_h_3") {
            GameMgr.menuHelp2.SetActiveRecursively(false);
            GameMgr.menuHelp3.transform.position  = new Vector3(-800, 0, 0);

            GameMgr.gamePaused = false;

            if (GameMgr.firstRun) {
                GameMgr.firstRun = false;
            }else{
                GameMgr.addMobclixBanner();
            }
        }

        if (this.gameObject.name == "BTN_fs") {
            Application.OpenURL("http://sponsor-a.example/?utm_source=Games&utm_medium=FruitSlasherU");
        }

        if (this.gameObject.name == "BTN_bp") {
            Application.OpenURL("http://partner-b.example/?utm_source=Games&utm_medium=FruitSlasherU");
        }

        if (this.gameObject.name == "BTN_gr") {
            GameMgr.openSponsorLink();
        }

        if (this.gameObject.name == "BTN_droid") {
            // Opens the Google Play store page for the game.
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.fruitslasher3d");
        }


        if (this.gameObject.name == "BTN_score"){ 
            GameMgr.showLeaderboard();
        }

        if (this.gameObject.name == "BTN_ach"){
            GameMgr.showAchievements();
        }

        if (this.gameObject.name == "BTN_twt"){
            GameMgr.StoreMgr.twitterSend();
        }

        if (this.gameObject.name == "BTN_fb"){
            GameMgr.StoreMgr.fbSend();
        }


        // Tapping the banner pauses the game first if it is running, using the same panel
        // placement as the pause button. It then opens an App Store link chosen by isPad.
        if (this.gameObject.name == "banner_ipad"){
            if (!GameMgr.gamePaused){
                GameMgr.gamePaused = !GameMgr.gamePaused;

                    GameObject.Find("dark_bkg").transform.position  = new Vector3(0, 0, -180);
                    GameObject.Find("menu_pause").transform.position  = new Vector3(0, -600, -180);
                    GameObject.Find("menu_pause").transform.position  = new Vector3(0, 0, -180);
                    GuiMgr.btn_pause.SetActiveRecursively(false);
            }

            if (GameMgr.isPad()) {
                Application.OpenURL("itms-apps://itunes.apple.com/us/app/go!-football-hd/idAPP_ID_HD?mt=8");
            }else{
                Application.OpenURL("itms-apps://itunes.apple.com/app/go!-football/idAPP_ID?mt=8");
            }
        }

        if (this.gameObject.name == "BTN_score_droid"){
        }

        if (this.gameObject.name == "BTN_swarm_droid"){
        }

        // soundOFF or soundON runs before soundEnabled is flipped. The button's texture is then
        // shifted horizontally, to offset 0 when sound is off and 0.5 when it is on.
        if (this.gameObject.name == "BTN_sound"){
            if (GameMgr.soundEnabled){
                GameMgr.soundOFF();
                GameMgr.soundEnabled = false;
                this.gameObject.renderer.material.SetTextureOffset("_MainTex", new Vector2(0,0));
            }else{
                GameMgr.soundON();
                GameMgr.soundEnabled = true;
                this.gameObject.renderer.material.SetTextureOffset("_MainTex", new Vector2(.5f, 0));
            }
        }

        // Cleared after every release, whichever button was hit, so a stale press on BTN_pause
        // cannot toggle pause later.
        pausePressIn = false;
    }

    /// <summary>
    /// Subtracts without checking the balance. Every caller in this class checks scoreCoinsTotal
    /// &gt;= price first, so these calls cannot take coins below zero. The button must have
    /// children named "text" and "padlock", or transform.Find returns null and the access throws.
    /// </summary>
    void buyItem(int price){
        GameMgr.scoreCoinsTotal -= price;
        GuiMgr.updateShopCoins();

        this.gameObject.transform.Find("text").gameObject.active = false;
        this.gameObject.transform.Find("padlock").gameObject.active = false;
    }

    /// <summary>
    /// Hides the same two children as buyItem but leaves coins untouched.
    /// </summary>
    public void openBuyedItem(){
        this.gameObject.transform.Find("text").gameObject.active = false;
        this.gameObject.transform.Find("padlock").gameObject.active = false;
    }

    /// <summary>
    /// Random.value in [0, 1] splits the two slash sounds about evenly: above .5 plays the first,
    /// anything else the second.
    /// </summary>
    void playSlashSound(){
        if (Random.value > .5){ 
            GameMgr.audio.PlayOneShot(GameMgr.sound_slash);
        }else{
            GameMgr.audio.PlayOneShot(GameMgr.sound_slash2);
        }
    }

    void playLaunchSound(){
        GameMgr.audio.PlayOneShot(GameMgr.sound_launch);
    }

    /// <summary>
    /// Moves this button to x=7700 while keeping its y and z. The "owned_life" object gets local x
    /// 1929, with y and z read from its world position, and then plays its xManager animation.
    /// </summary>
    public void buyAddLife(){
        this.transform.position = new Vector3(7700, this.transform.position.y, this.transform.position.z);
        GameObject glife = GameObject.Find("owned_life");
        glife.transform.localPosition = new Vector3(1929, glife.transform.position.y, glife.transform.position.z);
        glife.GetComponent<xManager>().animateNoMat();
    }

    /// <summary>
    /// The same steps as buyAddLife, applied to the "owned_ads" object.
    /// </summary>
    public void buyNoAds(){
 Debug.Log ("BUY NO ADS !!!");
        this.transform.position = new Vector3(7700, this.transform.position.y, this.transform.position.z);
        GameObject gnoads = GameObject.Find("owned_ads");
        gnoads.transform.localPosition = new Vector3(1929, gnoads.transform.position.y, gnoads.transform.position.z);
        gnoads.GetComponent<xManager>().animateNoMat();
    }

    /// <summary>
    /// Brings the dim layer to the origin at z=-180, then sets the coin alert to y=-600 and at once
    /// to the origin. Because both writes happen in one call, only the origin position is shown.
    /// </summary>
    void showAllert(){
        GameObject.Find("dark_bkg").transform.position = new Vector3(0, 0, -180);
        GameObject.Find("allert_buy_coins").transform.position = new Vector3(0, -600, 0);
        GameObject.Find("allert_buy_coins").transform.position = new Vector3(0, 0, 0);
    }
}
