// The start: builds the scene, runs frames and reads typed commands from standard input, one a line:
// tap NAME, swipe X1 Y1 X2 Y2, wait SECONDS, send METHOD [ARG], look, quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {

	public static void Main(){
		Scene.Build();
		Host.Frames(1);
		string line;
		while((line = Console.ReadLine()) != null && line.Trim() != "quit"){
			Run(line);
		}
	}

	public static void Run(string line){
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(w.Length == 0) return;
		switch(w[0]){
			case "tap":
				GameObject g = GameObject.Find(w[1]);
				if(g == null){
					Console.WriteLine("no " + w[1] + " on screen");
					return;
				}
				Host.Tap(g);
				Host.Frames(1);
				break;
			case "swipe":
				swipe(new Vector3(number(w[1]), number(w[2]), 0), new Vector3(number(w[3]), number(w[4]), 0));
				break;
			case "wait":
				Host.Frames((int)Math.Round(number(w[1])/Time.deltaTime));
				break;
			case "send":
				GameObject.Find("GameManager").SendMessage(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : null);
				Host.Frames(1);
				break;
			case "look":
				look();
				break;
			default:
				Console.WriteLine("commands: tap NAME, swipe X1 Y1 X2 Y2, wait SECONDS, send METHOD [ARG], look, quit");
				break;
		}
	}

	// Numbers are typed with a dot, whatever the machine's locale.
	static float number(string s){ return float.Parse(s, CultureInfo.InvariantCulture); }

	// Drags the pressed mouse from a to b in steps of at most 16 units, a frame each.
	static void swipe(Vector3 a, Vector3 b){
		Camera cam = Camera.main;
		Vector3 d = b - a;
		int steps = Math.Max(2, (int)Math.Ceiling(Math.Sqrt(d.x*d.x + d.y*d.y)/16));
		for(int i=0; i<=steps; i++){
			Host.Mouse(cam.WorldToScreenPoint(a + d*((float)i/steps)), true);
			Host.Frames(1);
		}
		Host.Mouse(cam.WorldToScreenPoint(b), false);
		Host.Frames(1);
	}

	// Every shown object within the camera's view, with its position and text.
	static void look(){
		Camera cam = Camera.main;
		float h = cam.orthographicSize, w = h*Screen.width/Screen.height;
		foreach(Renderer r in UnityEngine.Object.FindObjectsOfType(typeof(Renderer))){
			Vector3 p = r.transform.position - cam.transform.position;
			if(r.enabled && r.transform.localScale.x != 0 && Math.Abs(p.x) <= w && Math.Abs(p.y) <= h){
				TextMesh t = r.GetComponent<TextMesh>();
				Console.WriteLine(r.name + " " + r.transform.position + (t != null ? " \"" + t.text.Replace("\n", "\\n") + "\"" : ""));
			}
		}
	}
}
