/*
 * Drives the slicing game end to end through helpers imported statically from Game. Each test
 * first opens the menu or a round, then plays it with scripted taps and waits through Run and
 * slices pooled objects by index with Slice. It then checks scene objects found by Go and All, and
 * the manager state on Mgr. The tests cover scoring, combos, misses ending a round, special fruit
 * types, the zen and rage modes, timed effects, and shop purchases that survive a rebuilt scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class RoundTests {

	[Fact]
	public void ClassicRoundSlicesAFruit(){
		Menu();
		Run("tap BTN_play", "wait 0.5", "tap BTN_classic");
		// Choosing classic first shows the help pages at the origin with play paused.
		Assert.True(Mgr.gamePaused);
		Assert.Equal(Vector3.one * 0, Go("menu_help_1").transform.position);
		// Only after all three help pages are tapped through and 1.6 s pass does play resume with
		// whole fruits in flight.
		Run("tap BTN_next_h_1", "tap BTN_next_h_2", "tap BTN_next_h_3", "wait 1.6");
		Assert.False(Mgr.gamePaused);
		Assert.Contains(All<FruitClass>(), f => f.inUse && f.part == 1);

		Round();
		// One slice frees the fruit, raises the score text to "1" and puts both halves into use.
		FruitClass fruit = Slice(3);
		Assert.False(fruit.inUse);
		Assert.Equal("1", Mgr.GuiMgr.gui_score.text);
		Assert.True(fruit.part1[0].inUse && fruit.part2[0].inUse);
		Assert.Contains(All<SplashFon>(), s => s.type == 1 && s.renderer.enabled);
	}

	[Fact]
	public void ThreeInOneSwipeGiveACombo(){
		Round();
		Slice(0, 1, 2);
		// Three fruits in one swipe score 6, not the 3 that single slices would give.
		Assert.Equal(6, Mgr.scoreFruits);
		Assert.True(Go("comboCombo").renderer.enabled);
		Assert.Equal("3 FRUITS \n COMBO", Mgr.GuiMgr.combosText.text);
	}

	[Fact]
	public void FourthMissEndsTheRound(){
		Round();
		Slice(9);
		All<FruitClass>().First(x => x.type == 4 && !x.inUse).launchFruit(0f);
		Run("wait 1.6");
		// The miss counter starts at 1, so one missed type-4 fruit brings it to 2 and lights the
		// x2 marker.
		Assert.Equal(2, Mgr.GuiMgr.folls);
		GameObject x2 = Go("x2");
		Material lit = x2.renderer.material;
		Assert.Same(x2.GetComponent<xManager>().litMaterial, lit);
		// Trace: folls goes 2, 3, 4 with the round still running, and the fifth count ends it and
		// restores the marker's material.
		Mgr.GuiMgr.addFoll();
		Mgr.GuiMgr.addFoll();
		Assert.False(Mgr.menuMode);
		Mgr.GuiMgr.addFoll();
		Assert.True(Mgr.menuMode);
		Assert.NotSame(lit, x2.renderer.material);
		// The 5 coins come from the money bag sliced above and are also written to the prefs file.
		Assert.Equal("TOTAL COINS: 5", Go("text_money_total").GetComponent<TextMesh>().text);
		Assert.Contains("scoreCoinsTotal=5", File.ReadAllText(Prefs));
		Run("wait 0.3");
		Assert.Equal(0f, Go("menu_gameover").transform.position.y);
		Assert.NotNull(Go("BTN_twt"));

		// With additionalLife=1 one more miss is allowed: four calls keep the round going and the
		// fifth ends it.
		Round("BTN_classic", "additionalLife=1");
		for(int i=0; i<4; i++) Mgr.GuiMgr.addFoll();
		Assert.False(Mgr.menuMode);
		Mgr.GuiMgr.addFoll();
		Assert.True(Mgr.menuMode);
	}

	[Fact]
	public void SpecialTypes(){
		Round();
		// Index 9 is a money bag that launches 5 coins.
		Slice(9);
		Assert.Equal(5, Mgr.scoreCoins);
		Assert.Equal(5, All<CoinClass>().Count(c => c.inUse));
		Assert.True(Go("comboMoneyBag").renderer.enabled);

		Round();
		// Index 10 is golden and scores 10 with its own splash.
		Slice(10);
		Assert.Equal(10, Mgr.scoreFruits);
		Assert.True(Go("comboGoldenFruit").renderer.enabled);
		Assert.Contains(All<SplashFon>(), s => s.type == 2 && s.transform.Find("bkgSplash02_in").renderer.enabled);

		Round();
		// Index 12 adds a miss (1 to 2), and index 13 then takes one back.
		Slice(12);
		Assert.Equal(2, Mgr.GuiMgr.folls);
		Assert.True(Go("comboRedXhamster").renderer.enabled);
		Slice(13);
		Assert.Equal(1, Mgr.GuiMgr.folls);
		Assert.True(Go("comboSurprise").renderer.enabled);

		Round();
		// Index 11 switches to launch mode 4 for a burst in which misses are not counted, then
		// falls back to mode 1 after 3 s.
		Slice(11);
		Assert.Equal(4, Mgr.launchMode);
		Assert.True(Go("comboPineapple").renderer.enabled);
		Run("wait 2");
		Assert.Equal(1, Mgr.GuiMgr.folls);
		Assert.True(All<FruitClass>().Count(f => f.inUse) >= 3);
		Run("wait 1");
		Assert.Equal(1, Mgr.launchMode);
	}

	[Fact]
	public void ZenIgnoresMissesAndEndsAtSixty(){
		Round("BTN_zen");
		Assert.Equal(4, Mgr.launchMode);
		Run("wait 59");
		Assert.False(Mgr.menuMode);
		Assert.Equal(1, Mgr.GuiMgr.folls);
		// Type 12 stays parked at y -300 throughout zen, and the mode ends just after 60 s.
		Assert.All(All<FruitClass>(), f => Assert.True(f.type != 12 || f.transform.position.y == -300));
		Run("wait 1.1");
		Assert.True(Mgr.menuMode);
	}

	[Fact]
	public void RageLaunchesEverySecond(){
		Round("BTN_rage");
		Assert.Equal(2, Mgr.launchMode);
		Run("wait 1.1");
		FruitClass f = All<FruitClass>().First(x => x.inUse);
		float x0 = f.transform.position.x;
		Run("wait 0.1");
		// Three times the classic pull to the centre: at least 0.015 of x a frame.
		Assert.True(System.Math.Abs(f.transform.position.x - x0) >= System.Math.Abs(x0) * 0.015f * 5);
	}

	[Fact]
	public void EffectsRunAndEnd(){
		Round();
		GuiManager gui = Mgr.GuiMgr;
		Transform kiwi = Go("hud_kiwi").transform;
		Vector3 start = kiwi.eulerAngles;
		gui.rotateKiwi();
		Run("wait 0.1");
		Assert.NotEqual(start, kiwi.eulerAngles);
		Run("wait 0.5");
		Assert.Equal(start, kiwi.eulerAngles);
		Transform combo = Go("comboCombo").transform;
		gui.showComboCombo(500, -500, 3);
		// A point far off screen places the banner at (170, -180).
		Assert.Equal(new Vector3(170, -180, 0), combo.position);
		Run("wait 0.4");
		// The banner grows to full scale by 0.4 s and shrinks to nothing by 0.8 s.
		Assert.Equal(1f, combo.localScale.x, 3);
		Run("wait 0.4");
		Assert.Equal(0f, combo.localScale.x, 3);

		CoinClass coin = All<CoinClass>()[0];
		coin.launchCoin(0, 0);
		Run("wait 3");
		// A coin launched from the origin falls below -310 within 3 s and returns to the pool
		// hidden.
		Assert.False(coin.inUse || coin.renderer.enabled);
		Assert.True(coin.transform.position.y <= -310);

		SplashFon splash = All<SplashFon>().First(s => s.type == 1);
		splash.addSplash(0, 0, 0, new Color(1, 0, 0, 1));
		Run("wait 2");
		// After 2 s the splash colour is fading, and by 2.6 s the splash is hidden.
		Assert.True(splash.GetComponent<MeshFilter>().mesh.colors[0].a < 1);
		Run("wait 0.6");
		Assert.False(splash.renderer.enabled);

	}

	[Fact]
	public void ShopBuysEquipsAndRemembers(){
		Menu("scoreCoinsTotal=1500");
		Run("tap BTN_shop", "tap BTN_shop_blades_2");
		// Blade 2 costs 1000 of the 1500 coins and equips trail_2.
		Assert.Equal(500, Mgr.scoreCoinsTotal);
		Assert.Equal(2, Mgr.activeBlade);
		Assert.Same(Mgr.trail_2, Mgr.cubeTrail);
		Assert.False(Go("BTN_shop_blades_2").transform.Find("padlock").gameObject.activeSelf);

		Run("tap BTN_shop_blades_3");
		// With 500 coins blade 3 is unaffordable, so the buy-coins alert drops to y 0 until cancel
		// moves it back to 600.
		Assert.Equal(0f, Go("allert_buy_coins").transform.position.y);
		Run("tap BTN_allert_cancel");
		Assert.Equal(600f, Go("allert_buy_coins").transform.position.y);
		Assert.Equal(2, Mgr.activeBlade);

		Run("tap BTN_shop_blades_1", "tap BTN_shop_blades_2", "tap BTN_shop_bkg_1", "tap BTN_shop_back");
		// Re-selecting owned items charges nothing.
		Assert.Equal(500, Mgr.scoreCoinsTotal);

		// Rebuilding the scene and running two frames checks that coins, ownership, the equipped
		// blade and the padlocks are reloaded.
		Host.Clear();
		Scene.Build();
		Host.Frames(2);
		MainLogic again = Go("GameManager").GetComponent<MainLogic>();
		Assert.Equal(500, again.scoreCoinsTotal);
		Assert.True(again.openedBlades[1]);
		Assert.Equal(2, again.activeBlade);
		Assert.Same(again.trail_2, again.cubeTrail);
		Assert.False(Go("BTN_shop_blades_2").transform.Find("padlock").gameObject.activeSelf);
		Assert.True(Go("BTN_shop_blades_3").transform.Find("padlock").gameObject.activeSelf);
	}
}
