/*
 * Checks how the game reacts to native-side events: purchase taps, and callbacks and messages sent
 * by name through send commands. Native calls appear as NativePlugin console lines.
 * NativePlugin.paid decides whether a purchase grants anything.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Game;

public class NativeTests {

	[Fact]
	public void PurchasesGrantOnlyWhenPaid(){
		Menu("scoreCoinsTotal=20");
		// The prefs file is deleted after the menu is reached, so the test can show that unpaid
		// purchase taps save nothing.
		File.Delete(Prefs);
		Run("tap BTN_shop", "tap BTN_buy_500", "tap BTN_buy_noads", "tap BTN_buy_addlife", "tap BTN_buy_restore");
		Assert.Contains("NativePlugin: buy5000coins()", Out.ToString());
		Assert.Contains("NativePlugin: restorePurchases()", Out.ToString());
		Assert.Equal(20, Mgr.scoreCoinsTotal);
		Assert.True(Mgr.adEnabled);
		Assert.False(Mgr.additionalLife);
		Assert.Equal(7700f, Go("owned_ads").transform.localPosition.x);
		Assert.False(File.Exists(Prefs));
		Assert.DoesNotContain("showInternetAllert", Out.ToString());
		// Once the platform is set to the iPhone player, an unpaid buy also logs the connection
		// alert.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Run("tap BTN_buy_500");
		Assert.Contains("NativePlugin: showInternetAllert()", Out.ToString());

		NativePlugin.paid = true;
		// When paid, the 5000-coin pack adds to the 20 already held and is saved. No-ads and extra
		// life move their owned markers from 7700 to 1929, and the no-ads button moves to 7700.
		Run("tap BTN_buy_500");
		Assert.Equal(5020, Mgr.scoreCoinsTotal);
		Assert.Contains("scoreCoinsTotal=5020", File.ReadAllText(Prefs));
		Run("tap BTN_buy_noads", "tap BTN_buy_addlife");
		Assert.False(Mgr.adEnabled);
		Assert.Equal(7700f, Go("BTN_buy_noads").transform.position.x);
		Assert.Equal(1929f, Go("owned_ads").transform.localPosition.x);
		Assert.Equal(1929f, Go("owned_life").transform.localPosition.x);

		Run("tap BTN_shop_back", "tap BTN_play", "wait 0.5", "tap BTN_classic");
		Assert.Equal(0, Mgr.GuiMgr.folls);

		Host.Clear();
		// A rebuilt scene reads the saved prefs and restores both owned markers within two frames.
		Scene.Build();
		Host.Frames(2);
		Assert.Equal(1929f, Go("owned_life").transform.localPosition.x);
		Assert.Equal(1929f, Go("owned_ads").transform.localPosition.x);
	}

	[Fact]
	public void TwitterSharesAndRewardsOnce(){
		Round();
		Mgr.showGameOver();
		// The first share tap only opens the share address. After the check callback answers YES,
		// a tap sends natively, and two YES send callbacks grant 100 coins only once.
		Run("wait 0.3", "tap BTN_twt");
		Assert.Contains("OpenURL: https://twitter.com/intent/tweet?text=I Sliced 0 fruits in Fruit Slasher 3D!", Out.ToString());
		Run("send twitterCheckCallback YES", "tap BTN_twt", "tap BTN_fb");
		Assert.Contains("NativePlugin: twitterSend(I Sliced 0 fruits in Fruit Slasher 3D!)", Out.ToString());
		Assert.Contains("NativePlugin: fbSend()", Out.ToString());
		Run("send twitterSendCallback YES", "send twitterSendCallback YES");
		Assert.Equal(100, Mgr.scoreCoinsTotal);
		Assert.Equal("TOTAL COINS: 100", Go("text_money_total").GetComponent<TextMesh>().text);
		Assert.Null(Go("twitter100"));
	}

	[Fact]
	public void NativeMessagesReachTheGame(){
		Menu();
		// The pause message mutes both sound sources. setPause on the menu logs an ad call and
		// does not pause, but during a round it opens the pause menu.
		Run("send androidOnPause");
		Assert.Equal(0f, Go("sound_menu").audio.volume);
		Assert.Equal(0f, Go("sound_game").audio.volume);
		Run("send androidOnResume");
		Assert.Equal(1f, Go("sound_game").audio.volume);
		Run("send setPause");
		Assert.False(Mgr.gamePaused);
		Assert.Contains("NativePlugin: chartboostShowAd()", Out.ToString());
		Run("send checkInternetCallback YES", "send adMobCallback YES");
		Assert.True(Mgr.internetEnabled && Mgr.adCreated);
		Run("send adMobCallback NO");
		Assert.False(Mgr.adCreated);

		// A tournament start from the mode menu begins a flagged round; game over submits the
		// score and clears the flag.
		Run("tap BTN_play", "wait 0.5", "send nextpeerDidTournamentStart");
		Assert.False(Mgr.menuMode);
		Assert.True(Mgr.roundByNextpeer);
		Run("tap BTN_next_h_1", "tap BTN_next_h_2", "tap BTN_next_h_3", "send setPause");
		Assert.True(Mgr.gamePaused);
		Assert.Equal(0f, Go("menu_pause").transform.position.y);
		Mgr.showGameOver();
		Assert.Contains("NativePlugin: nextpeerSubmitFinalScore(0)", Out.ToString());
		Assert.False(Mgr.roundByNextpeer);

		Run("tap BTN_score");
		Assert.Contains("NativePlugin: showLeaderboard()", Out.ToString());
	}

	[Fact]
	public void BannerShowsFromTheSecondRound(){
		Round();
		// The first round leaves the banner away at 600. After playing again it sits at -290 with
		// the iPhone material. Tapping it pauses the game and opens the store address.
		Assert.Equal(600f, Go("banner_ipad").transform.position.y);
		Assert.False(Mgr.bannerVisible);
		Mgr.showGameOver();
		Run("wait 0.3", "tap BTN_again", "tap BTN_next_h_1", "tap BTN_next_h_2", "tap BTN_next_h_3");
		GameObject banner = Go("banner_ipad");
		Assert.Equal(-290f, banner.transform.position.y);
		Assert.True(Mgr.bannerVisible);
		Assert.Same(Mgr.GuiMgr.matBanner_iPhone, banner.renderer.material);
		Mgr.GuiMgr.showRedX(0);
		Assert.Equal(-160f, Go("comboRedX").transform.position.y);
		Run("tap banner_ipad");
		Assert.True(Mgr.gamePaused);
		Assert.Contains("OpenURL: itms-apps://itunes.apple.com/app/go!-football/idAPP_ID?mt=8", Out.ToString());
	}
}
