using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;
using static Game;

public class AdTests {

	/// <summary>
	/// Counts calls to finished, the callback each test passes to showAd; xUnit makes a new
	/// instance for every fact, so each test starts at zero.
	/// </summary>
	int calls;
	void finished(){ calls++; }

	// A scene without the start-up ad, the ad network answering at host.
	CpmbManager overlay(string host){
		Start("adEnabled=0", host);
		return Go("CpmbManager").GetComponent<CpmbManager>();
	}

	// The ad-network stand-in copied to a temporary folder, its api/show rewritten by edit.
	string adNetworkCopy(string name, System.Func<string, string> edit){
		// The folder name is fixed, so a rerun reuses it; WriteAllText and the copy with overwrite
		// set to true replace whatever a previous run left there.
		string dir = Path.Combine(Path.GetTempPath(), name);
		Directory.CreateDirectory(Path.Combine(dir, "api"));
		Directory.CreateDirectory(Path.Combine(dir, "img"));
		// Only api/show is rewritten; the images are copied unchanged so the edited response still
		// finds them under img.
		File.WriteAllText(Path.Combine(dir, "api", "show"), edit(File.ReadAllText(Path.Combine(AdNetwork, "api", "show"))));
		foreach(string f in Directory.GetFiles(Path.Combine(AdNetwork, "img")))
			File.Copy(f, Path.Combine(dir, "img", Path.GetFileName(f)), true);
		return dir;
	}

	[Fact]
	public void AdLoadsShowsAndCallsBackOnce(){
		string host;
		using(Process server = Serve(AdNetwork, out host)){
			try {
				overlay(host);
				CpmbManager.showAd("game", finished, false);
				Host.Frames(3);
				CpmbAnimator[] parts = All<CpmbAnimator>();
				Assert.Equal(2, parts.Length);
				Assert.NotNull(Go("cpmb_adHolder"));
				Assert.NotEmpty(((Texture2D)Go("cpmb_adHolder").renderer.material.mainTexture).bytes);
				Vector3 scale = parts[0].transform.localScale;
				Vector3 turn = parts[1].transform.eulerAngles;
				Run("wait 0.2");
				Assert.NotEqual(scale, parts[0].transform.localScale);
				Assert.NotEqual(turn, parts[1].transform.eulerAngles);
				// The waits add up to 7.2 seconds before the first count check and 7.7 before the
				// second, so the callback must fire in that window; the extra second afterwards
				// shows it fires only once.
				Run("wait 7");
				Assert.Equal(0, calls);
				Run("wait 0.5");
				Assert.Equal(1, calls);
				Run("wait 1");
				Assert.Equal(1, calls);

				Run("tap cpmb_adHolder", "tap cpmb_cpmbButton");
				Assert.Contains("OpenURL: http://games.example/app?id=7&domain=sub.test.com", Out.ToString());
				// After the tap the button's x scale is 8.96, and 3.1 more seconds bring it to
				// 1.408.
				Assert.Equal(8.96f, Go("cpmb_cpmbButton").transform.localScale.x);
				Run("wait 3.1");
				Assert.Equal(1.408f, Go("cpmb_cpmbButton").transform.localScale.x);
				Run("tap cpmb_cpmbButton", "tap cpmb_cpmbButton");
				// The expected text ends with a newline, so only that exact address passes.
				Assert.Contains("OpenURL: http://adnetwork.example\n", Out.ToString());

				// removeAd must remove the holder, the back object and both animated parts within
				// one frame.
				CpmbManager.removeAd();
				Host.Frames(1);
				Assert.Null(Go("cpmb_adHolder"));
				Assert.Null(Go("cpmb_adBack"));
				Assert.Empty(All<CpmbAnimator>());
			} finally { server.Kill(); }
		}
	}

	[Fact]
	public void OnlyWebLinksOpen(){
		// Swaps the encoded game link for a script-scheme address and changes type 3 to 1. A tap
		// on the holder must then open nothing and leave the holder in place.
		string dir = adNetworkCopy("game-adnetwork", s => s.Replace("http%3A%2F%2Fgames.example", "javascript:alert(1)").Replace("\"type\": 3", "\"type\": 1"));
		string host;
		using(Process server = Serve(dir, out host)){
			try {
				overlay(host);
				CpmbManager.showAd("game", finished, false);
				Run("wait 0.1", "tap cpmb_adHolder");
				Assert.NotNull(Go("cpmb_adHolder"));
				Assert.DoesNotContain("OpenURL", Out.ToString());
			} finally { server.Kill(); }
		}
	}

	[Fact]
	public void RemovedOrRepeatedAdStartsClean(){
		string host;
		using(Process server = Serve(AdNetwork, out host)){
			try {
				overlay(host);
				CpmbManager.showAd("game", finished, false);
				Host.Frames(1);
				// Removing the ad after one frame, before it loads, must leave nothing behind.
				// Each later showAd yields one callback within 8 seconds, and the repeated call
				// ends with two parts, not four.
				CpmbManager.removeAd();
				Host.Frames(3);
				Assert.Null(Go("cpmb_adHolder"));
				Assert.Empty(All<CpmbAnimator>());
				CpmbManager.showAd("game", finished, false);
				Run("wait 8");
				Assert.Equal(1, calls);
				CpmbManager.showAd("game", finished, false);
				Host.Frames(3);
				Assert.Equal(2, All<CpmbAnimator>().Length);
				Run("wait 8");
				Assert.Equal(2, calls);
			} finally { server.Kill(); }
		}
	}

	[Fact]
	public void PartsReadDotsOnACommaLocale(){
		string dir = adNetworkCopy("game-adnetwork-comma", s => s.Replace("-60|20", "-60.5|20"));
		CultureInfo was = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		string host;
		using(Process server = Serve(dir, out host)){
			try {
				overlay(host);
				// The culture changes only after the scene is built, so the value -60.5 must still
				// be read with a dot separator; finally restores the old culture for later tests.
				CultureInfo.CurrentCulture = comma;
				CpmbManager.showAd("game", finished, false);
				Host.Frames(3);
				Assert.Contains(All<CpmbAnimator>(), p => p.transform.localPosition.x == -60.5f);
			} finally { CultureInfo.CurrentCulture = was; server.Kill(); }
		}
	}

	[Fact]
	public void NothingListeningStillEndsTheBar(){
		// Nothing listens on port 1, yet the error is logged, the callback still runs once within
		// 8 seconds and the overlay is gone.
		overlay("127.0.0.1:1");
		CpmbManager.showAd("game", finished, true);
		Run("wait 8");
		Assert.Contains("RequestAd Error:", Out.ToString());
		Assert.Equal(1, calls);
		Assert.Null(Go("cpmb_adHolder"));
		Assert.Null(Go("cpmb_adBack"));
	}

	[Fact]
	public void ShowAdNeedsAppIdAndCallback(){
		overlay("127.0.0.1:1");
		CpmbManager.showAd("", finished, false);
		CpmbManager.showAd("game", null, false);
		Run("wait 8");
		Assert.Contains("Error: JalreVel: appID is null", Out.ToString());
		Assert.Contains("Error: JalreVel: CallbackFunction is null", Out.ToString());
		Assert.DoesNotContain("RequestAd", Out.ToString());
		Assert.Null(Go("cpmb_adBack"));
	}

	[Fact]
	public void EditorHidesAndShowsTheOverlay(){
		// In edit mode, setting hideJalreVel removes the overlay objects on the next frame and
		// leaves the menu buttons; clearing it brings the overlay back.
		Host.Clear();
		Application.isPlaying = false;
		Scene.Build();
		CpmbManager m = Go("CpmbManager").GetComponent<CpmbManager>();
		m.hideJalreVel = true;
		Host.Frames(1);
		Assert.Null(Go("cpmb_adBack"));
		Assert.Null(Go("cpmb_loadBar"));
		Assert.NotNull(Go("BTN_play"));
		m.hideJalreVel = false;
		Host.Frames(1);
		Assert.NotNull(Go("cpmb_adBack"));
		Assert.NotNull(Go("cpmb_cpmbButton"));
		Host.Clear();
	}

	[Fact]
	public void SimpleJsonReadsNestedEscapedText(){
		// Covers whitespace, nesting, every escape form, a negative number, literals and a numeric
		// string. A missing key or an index past the end gives null, and a missing colon throws
		// FormatException.
		JSONNode n = JSON.Parse(" { \"a\" : [ 1, { \"b\": \"x\\\"y\\\\z\\/\\n\\u0041\" }, -42 ], \"t\": true, \"f\": false, \"z\": null, \"s\": \"7\" } ");
		Assert.Equal(1, n["a"][0].AsInt);
		Assert.Equal("x\"y\\z/\nA", (string)n["a"][1]["b"]);
		Assert.Equal(-42, n["a"][2].AsInt);
		Assert.Equal(7, n["s"].AsInt);
		Assert.Equal("true", n["t"].Value);
		Assert.Equal("null", n["z"].Value);
		Assert.Null(n["missing"]);
		Assert.Null(n["a"][3]);
		Assert.Null(JSON.Parse(" [ ] ")[0]);
		Assert.Throws<System.FormatException>(() => JSON.Parse("{\"a\" 1}"));
	}

	[Fact]
	public void StartUpAdLeadsToTheMainMenu(){
		string host;
		using(Process server = Serve(AdNetwork, out host)){
			try {
				Start("", host);
				// With default progress the start-up ad runs first: the menu waits at y 600, and
				// the play-ads button appears only with the ad. Tapping it brings the menu to 0
				// within 0.3 seconds and removes the ad.
				Assert.Equal(600f, Go("menu_main").transform.position.y);
				Assert.NotNull(Go("cpmb_adBack"));
				Assert.Null(Go("BTN_play_ads"));
				Run("wait 8");
				Assert.NotNull(Go("cpmb_adHolder"));
				Run("tap BTN_play_ads", "wait 0.3");
				Assert.Equal(0f, Go("menu_main").transform.position.y);
				Assert.Null(Go("cpmb_adHolder"));
				Assert.Null(Go("BTN_play_ads"));
			} finally { server.Kill(); }
		}
		// With adEnabled=0 the menu is in place at once and no ad objects exist.
		Start("adEnabled=0");
		Assert.Equal(0f, Go("menu_main").transform.position.y);
		Assert.Null(Go("cpmb_adBack"));
		Assert.Null(Go("BTN_play_ads"));
	}
}
