/*
 * Drives the menus with tap and wait commands, starting from a scene already past the start-up ad.
 * It then checks object positions, Mgr flags, the prefs file and console output. A menu in view
 * sits at y 0 and one moved away at 600, checked 0.3 seconds after each tap.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class MenuTests {

	[Fact]
	public void MenusSlideInAndBack(){
		Menu();
		Run("tap BTN_play", "wait 0.3");
		Assert.Equal(0f, Go("menu_modes").transform.position.y);
		Assert.Equal(600f, Go("menu_main").transform.position.y);
		Assert.Contains("NativePlugin: iRateShow()", Out.ToString());

		// Calling Menu again rebuilds the scene, so the credits check starts from a fresh main
		// menu.
		Menu();
		Run("tap BTN_credits", "wait 0.3");
		Assert.Equal(0f, Go("menu_credits").transform.position.y);
		Assert.True(Mgr.inMenuCredits);
		Run("tap BTN_credits_back", "wait 0.3");
		Assert.Equal(0f, Go("menu_main").transform.position.y);
		Assert.False(Mgr.inMenuCredits);

		Run("tap BTN_shop", "wait 0.3");
		Assert.Equal(0f, Go("menu_shop").transform.position.y);
		Assert.True(Mgr.inMenuShop);
		Assert.Equal("0 COINS", Go("shop_coins").GetComponent<TextMesh>().text);
		// Opening the shop must not save the blade choice; only leaving it writes activeBlade=1.
		Assert.False(System.IO.File.Exists(Prefs) && System.IO.File.ReadAllText(Prefs).Contains("activeBlade"));
		Run("tap BTN_shop_back", "wait 0.3");
		Assert.Equal(0f, Go("menu_main").transform.position.y);
		Assert.Contains("activeBlade=1", System.IO.File.ReadAllText(Prefs));
	}

	[Fact]
	public void ShopPagesStepAndClamp(){
		Menu();
		Run("tap BTN_shop", "wait 0.3");
		Renderer left = Go("BTN_arrow_left").renderer, right = Go("BTN_arrow_right").renderer;
		// On the first page the left arrow is dimmed to alpha 0.3, and a left tap keeps
		// shopHolderPosX at 0. Each right tap moves the holder 600 to the left. Two more taps from
		// -600 stop at -1200, where the right arrow dims instead.
		Assert.Equal(0.3f, left.material.color.a);
		Run("tap BTN_arrow_left", "wait 0.3");
		Assert.Equal(0, Mgr.GuiMgr.shopHolderPosX);
		Run("tap BTN_arrow_right", "wait 0.3");
		Assert.Equal(-600f, Go("Shop_holder").transform.position.x);
		Assert.Equal(1f, left.material.color.a);
		Run("tap BTN_arrow_right", "tap BTN_arrow_right", "wait 0.3");
		Assert.Equal(-1200f, Go("Shop_holder").transform.position.x);
		Assert.Equal(0.3f, right.material.color.a);
		Run("tap BTN_arrow_left", "wait 0.3");
		Assert.Equal(-600f, Go("Shop_holder").transform.position.x);
		Assert.Equal(1f, right.material.color.a);
	}

	[Fact]
	public void PauseNeedsAPressOnTheButton(){
		Round();
		Slice(0);
		FruitClass f = All<FruitClass>().First(x => x.inUse);
		// Calling OnMouseUp without a press first must not pause the game; only a full tap does.
		Go("BTN_pause").GetComponent<ButtonsClass>().OnMouseUp();
		Assert.False(Mgr.gamePaused);

		Run("tap BTN_pause");
		Assert.True(Mgr.gamePaused);
		Assert.Equal(0f, Go("menu_pause").transform.position.y);
		Assert.Null(Go("BTN_pause"));
		// While paused, a fruit keeps its position for half a second; after resume it moves within
		// 0.1 seconds.
		Vector3 p = f.transform.position;
		Run("wait 0.5");
		Assert.Equal(p, f.transform.position);

		Run("tap BTN_resume", "wait 0.1");
		Assert.False(Mgr.gamePaused);
		Assert.NotEqual(p, f.transform.position);
		Assert.Equal(600f, Go("menu_pause").transform.position.y);
	}

	[Fact]
	public void SoundButtonMutesAndUnmutes(){
		Menu();
		Material m = Go("BTN_sound").renderer.material;
		Run("tap BTN_sound");
		// Muting sets the listener volume and the sprite offset to 0; unmuting restores a volume
		// of 1 and an offset of 0.5.
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0f, m.mainTextureOffset.x);
		Run("tap BTN_sound");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(0.5f, m.mainTextureOffset.x);
	}

	[Fact]
	public void LinkButtonsOpenTheirAddresses(){
		Menu();
		Run("tap BTN_fs", "tap BTN_bp", "tap BTN_droid", "tap BTN_more");
		string o = Out.ToString();
		Assert.Contains("OpenURL: http://sponsor-a.example/?utm_source=Games&utm_medium=FruitSlasherU", o);
		Assert.Contains("OpenURL: http://partner-b.example/?utm_source=Games&utm_medium=FruitSlasherU", o);
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.fruitslasher3d", o);
		Assert.Contains("OpenURL: http://www.publisher.example/?utm_source=Games&utm_medium=FruitSlasher3DEX", o);
	}

	[Fact]
	public void ExampleClassLogsAndReturns(){
		Start();
		ExampleClass.aStaticFunction();
		Assert.Equal("C# String", ExampleClass.aFlashGetUrl());
		ExampleClass.aStaticFunctionWithParams(3);
		Assert.Equal(1, ExampleClass.aStaticFunctionWithReturnType());
		new ExampleClass().aFunction();
		// Each call logs one line in call order, matched at the end of the output.
		Assert.EndsWith("aStaticFunction - C# Implementation\naFlashGetUrl - C# Implementation\naStaticFunctionWithParams - C# Implementation\n"
			+ "aStaticFunctionWithReturnType - C# Implementation\naFunction - C# Implementation\n", Out.ToString());
	}
}
