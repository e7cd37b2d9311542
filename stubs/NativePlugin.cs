// Stand-in for the phone's native plugin (store billing, Game Center, Twitter, Facebook, ad networks,
// the rating prompt, tournaments): nothing is rebuilt, each call is printed. The billing calls answer
// GameManager unpaid ("NO"); only a test's own call may set paid.
using UnityEngine;

public static class NativePlugin {

	public static bool paid;

	public static void Call(string method, string arg = null){
		Debug.Log("NativePlugin: " + method + "(" + arg + ")");
		string answer = null;
		switch(method){
			case "buy5000coins": answer = "purchased5000coins"; break;
			case "buyNoAds": answer = "purchasedNoAds"; break;
			case "buyAddLife": answer = "purchasedAddLife"; break;
			case "restorePurchases": answer = "restorePurchasesCallback"; break;
		}
		if(answer != null){
			GameObject.Find("GameManager").SendMessage(answer, paid ? "YES" : "NO");
		}
	}
}
