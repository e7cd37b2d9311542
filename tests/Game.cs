// Starts the game through the example's scene, as the program does, and drives it with its commands.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game {

	public static StringWriter Out;
	public static string Prefs = Path.Combine(Path.GetTempPath(), "game-test-prefs.txt");
	public static MainLogic Mgr;

	// A fresh scene on the given saved progress; the ad network answers at wwwHost (nothing listens on port 1).
	public static MainLogic Start(string prefs = "", string wwwHost = "127.0.0.1:1"){
		Host.Clear();
		UnityEngine.Random.seed = 7;
		Environment.SetEnvironmentVariable("UNITY_PREFS", Prefs);
		Environment.SetEnvironmentVariable("UNITY_WWW_HOST", wwwHost);
		if(prefs == null) File.Delete(Prefs); else File.WriteAllText(Prefs, prefs.Replace(' ', '\n'));
		Out = new StringWriter();
		Console.SetOut(Out);
		Scene.Build();
		Host.Frames(1);
		return Mgr = Go("GameManager").GetComponent<MainLogic>();
	}

	// Past the start-up ad to the main menu.
	public static MainLogic Menu(string prefs = ""){
		Start(prefs);
		Run("wait 8", "tap BTN_play_ads", "wait 0.5");
		return Mgr;
	}

	// A round past its help pages.
	public static MainLogic Round(string mode = "BTN_classic", string prefs = ""){
		Menu(prefs);
		Run("tap BTN_play", "wait 0.5", "tap " + mode, "tap BTN_next_h_1", "tap BTN_next_h_2", "tap BTN_next_h_3");
		return Mgr;
	}

	public static void Run(params string[] lines){
		foreach(string l in lines) Program.Run(l);
	}

	public static GameObject Go(string name){ return GameObject.Find(name); }

	public static T[] All<T>(){ return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	// Launches a free whole fruit of that type straight up from x 0, then swipes down through it.
	public static FruitClass Slice(params int[] types){
		FruitClass f = null;
		foreach(int t in types){
			f = All<FruitClass>().First(x => x.type == t && x.part == 1 && !x.inUse);
			f.launchFruit(0f);
		}
		Run("wait 0.3", "swipe 0 300 0 -300");
		return f;
	}

	// The ad-network stand-in served from dir on a free loopback port; returns host:port.
	public static Process Serve(string dir, out string host){
		TcpListener l = new TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Process p = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 -d " + dir) { RedirectStandardError = true, RedirectStandardOutput = true });
		for(int i=0; i<100; i++){
			try { new TcpClient("127.0.0.1", port).Close(); break; } catch(SocketException) { System.Threading.Thread.Sleep(50); }
		}
		host = "127.0.0.1:" + port;
		return p;
	}

	public static string AdNetwork {
		get {
			string d = AppContext.BaseDirectory;
			while(!Directory.Exists(Path.Combine(d, "stubs", "adnetwork"))) d = Path.GetDirectoryName(d);
			return Path.Combine(d, "stubs", "adnetwork");
		}
	}
}
