using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;

/// <summary>
/// ExecuteInEditMode makes Update run in the editor too, so every method that touches child objects
/// or starts requests first checks Application.isPlaying.
/// </summary>
[ExecuteInEditMode]
public class CpmbManager : MonoBehaviour {

	private GameObject adHolder, adBack;
	private bool barHidden = true;
	private bool adVisible = true;
	private Transform roundLoad;
	private GameObject loadText;
	private GameObject loadBack;
	private GameObject cpmbButton;
	
	// ==================== Template and instances of the animated ad parts
	private GameObject cpmbPart;
	private List <GameObject> adParts = new List <GameObject>();
	
	private GameObject topBar, childBar;
	private float barValue;
	
	private string appID;
	private bool adInProgress, adLoaded, hideAd = true;
	public delegate void OnFinishEvent();
	private string adURL = string.Empty;
	
	// ==================== Parts settings
	private int adPartsNeed, adPartsToFinish;
	
	private string sdkVer = "0.01";
	private string domain = string.Empty;
	
	private bool cpmbButtonOpened;
	private float cpmbButtonTimer;
	
	public int cameraDistance = 50;
	
	private OnFinishEvent CallbackFunction;
	
	public static CpmbManager cpmbm;
	public Camera _camera;
	
	public float adScale = 1;
	private Vector3 adScaleVec = Vector3.one;
	
	public bool hideJalreVel = false;
	
	// ==================== Initialization
	void Awake()
	{
		if (!Application.isPlaying)
			return;
		
		Debug.Log ("JalreVel v" + sdkVer + " initialized");
        cpmbm = this;
        // Snaps the overlay root to whole units on each axis, e.g. (3.7, -2.2, 0.5) becomes (3,
        // -3, 0).
        this.transform.position = new Vector3(Mathf.Floor(transform.position.x), Mathf.Floor(transform.position.y), Mathf.Floor(transform.position.z));
        // Child names must match the prefab exactly; a missing child makes Find return null and
        // the .gameObject access throws here.
        adHolder = transform.Find("cpmb_adHolder").gameObject;
        roundLoad = transform.Find("cpmb_roundLoad");
        loadText = transform.Find("cpmb_LoadText").gameObject;
        loadBack = transform.Find("cpmb_loadBack").gameObject;
        adBack = transform.Find("cpmb_adBack").gameObject;
        topBar = transform.Find("cpmb_loadBar").gameObject;
        childBar = topBar.transform.Find("cpmb_loadBarIn").gameObject;
        cpmbButton = transform.Find("cpmb_cpmbButton").gameObject;
        cpmbPart  = transform.Find("cpmb_part").gameObject;
        
        // Domain must be known before any request, since both the ad request and the click link
        // append it.
        getDomain();
		reset();
		
	} // Awake end
	
	// ==================== Reset function
	void reset()
	{
		if (!Application.isPlaying)
			return;
		
		// Pending requests and image loads belong to the ad being reset.
		StopAllCoroutines();
		adInProgress = false;
		adLoaded = false;
        adVisible = false;
        // Tiles the placeholder 9 by 7 until a main image arrives; LoadAd sets the scale back to 1
        // by 1.
        adHolder.renderer.material.mainTextureScale = new Vector2(9, 7);
		adHolder.renderer.material.mainTexture = null;
		adHolder.SetActive(false);
		roundLoad.gameObject.SetActive(false);
		loadText.SetActive(false);
        loadBack.SetActive(false);
        topBar.SetActive(false);
		cpmbButton.SetActive(false);
        cpmbPart.SetActive(false);
		adBack.SetActive(false);
        cpmbButtonOpened = false;
		cpmbButtonTimer = 0f;
		adPartsToFinish = 0;
		adPartsNeed = 0;
		
		 // ==================== Destroy ad parts if they are exists 
        if (adParts.Count > 0)
        {
            // Destroy only takes effect at the end of the frame, so the list is emptied separately
            // to drop the references now.
            foreach (GameObject goo in adParts)
            {
                Destroy(goo.renderer.material.mainTexture);
                Destroy(goo.renderer.material);
                Destroy(goo);
            }
            while (adParts.Count > 0)
            {
                adParts.RemoveAt(0);
            }
        }

        hideAd = true;
        barValue = 0;
        // barHidden false with adInProgress false lets UpdatePlay run the shrink step while
        // adVisible is true, so reset always clears adVisible above.
        barHidden = false;
		
		
	} // reset function end
	
	// ==================== Check current domain/path, for track from where link clicked
	public void getDomain()
	{
		bool strError = false;
		string str = Application.absoluteURL;
		// With no page URL, as in the editor or a standalone build, a fixed sample URL is parsed
		// instead, giving the domain sub.test.com.
		if (str == string.Empty)
			str = "http://sub.test.com/mail/u/0/#inbox";
			
		string[] split = null;
		if (str.Contains("https://"))
			split = str.Split(new string[]{"https://"}, System.StringSplitOptions.None);
		else if (str.Contains("http://"))
			split = str.Split(new string[]{"http://"}, System.StringSplitOptions.None);
		else
			strError = true;
			
		if (!strError)
		{
			string[] split2 = split[1].Split(new string[]{"/"}, System.StringSplitOptions.None);
			domain = split2[0];	
		}
		
	} // getDomain function end
	
	// ==================== Static function for enable JalreVel integration
	public static void showAd (string _appID, OnFinishEvent _CallbackFunction, bool _hideAd)
	{	
        // Requires Awake to have run on a playing instance; before that cpmbm is null.
        cpmbm.showAdBridge (_appID, _CallbackFunction, _hideAd);
    } // showAd function end
	
	// ==================== Static function for reset/disable JalreVel
	public static void removeAd ()
	{
        // Looks the object up by name, so the manager object must be named exactly CpmbManager.
        GameObject.Find("CpmbManager").GetComponent<CpmbManager>().removeAdBridge();
    }
	
	// ==================== Reset/disable JalreVel via Static
	public void removeAdBridge ()
	{
		reset();
	}
	
	// ==================== Will be load and reset JalreVel if requested
	public void showAdBridge (string _appID, OnFinishEvent _CallbackFunction, bool _hideAd)
	{	
        if (string.IsNullOrEmpty(_appID))
        {
            Debug.LogError("JalreVel: appID is null");
            return;
        }
        if (_CallbackFunction == null)
        {
            Debug.LogError("JalreVel: CallbackFunction is null");
			return;
        }
		
        // A new ad starts from a clean overlay, whatever the previous one left shown.
        reset();
        appID = _appID;
        CallbackFunction = _CallbackFunction;
        // When hideAd is true the whole overlay is reset after the bar finishes, just before the
        // callback.
        hideAd = _hideAd;

        // ==================== Initialization pre-settings
		
        adHolder.SetActive(false);
        adBack.SetActive(true);
		roundLoad.gameObject.SetActive(true);
		loadText.SetActive(true);
		loadBack.SetActive(true);
        topBar.SetActive(true);
        cpmbButton.SetActive(true);
        // Collapsed button size; cpmbButtonClicked and UpdatePlay switch between these values and
        // the expanded ones.
        cpmbButton.transform.localScale = new Vector3(1.408f, 0.68f, 1.6f);
        cpmbButton.transform.localPosition = new Vector3(137.5f, -76.5f, -0.5f);
        cpmbButton.renderer.material.mainTextureScale = new Vector2(110f/ 1000f, 250f/ 1000f);
		
		adInProgress = true;
		adLoaded = false;
        adVisible = true;
		
		StartCoroutine(RequestAd());
	} // showAdBridge function end
	
	// ==================== Request new AD images and info about it
	IEnumerator RequestAd()
	{
		// appID and domain are inserted into the query without escaping.
		WWW www = new WWW("http://adnetwork.example/api/show?app_id=" + appID + "&v=" + sdkVer + "&domain=" + domain);
		yield return www;
	
		if (string.IsNullOrEmpty(www.error)) 
		{
            // A removeAd issued while the request was pending stops it in reset, so its reply
            // never gets here.
            if (adVisible)
            {	
				var data = JSON.Parse(www.text);
				adURL = WWW.UnEscapeURL(data["url"].Value);
				
				// ==================== Load and init main image
				StartCoroutine(LoadAd(WWW.UnEscapeURL(data["elements"][0]["image"].Value), true, Vector3.one, Quaternion.identity, Vector3.one, 0));
				
				// ==================== Load and init all parts for sync or animation ad parts
				adPartsToFinish = data["type"].AsInt;
				adPartsNeed = adPartsToFinish - 1;
				
				// ==================== Check and get parts count	
				if (adPartsNeed > 0)
				{
					// === Go through all parts and get pos, scale, rotation and anim type informations
					for (int i = 0; i < adPartsNeed; i++)
					{
						// === Part position
						string pos = data["elements"][i+1]["pos"];
						string[] splittedString = pos.Split('|');
						// Each later part sits 0.01 closer on z so overlapping parts keep a fixed
						// draw order.
						Vector3 posVector = new Vector3(float.Parse(splittedString[0], CultureInfo.InvariantCulture), float.Parse(splittedString[1], CultureInfo.InvariantCulture), -0.4f - (0.01f * i));
						
						// === Part scale
						string scale = data["elements"][i+1]["scale"];
						splittedString = scale.Split('|');
						// Y scale is fixed at 1 because the part quads lie in the local XZ plane.
						Vector3 scaleVector = new Vector3(float.Parse(splittedString[0], CultureInfo.InvariantCulture), 1f, float.Parse(splittedString[1], CultureInfo.InvariantCulture));
						
						// === Part animation style
						int anim = int.Parse(data["elements"][i+1]["anim"]);
						
						// === Load and init current part
						StartCoroutine(LoadAd(WWW.UnEscapeURL(data["elements"][i+1]["image"].Value), false, posVector, Quaternion.Euler(-90, 90, 270), scaleVector, anim));
						
					} // for (all parts) end
					
				} // if (adPartsNeed > 0) end
				
			} // if (adVisible) end
			
		} // if error = null end
		else
			Debug.Log ("RequestAd Error: " + www.error);
		
	} // RequestAd function end
	
	// ==================== Loading the main or related AD images
	IEnumerator LoadAd(string _url, bool _mainImg, Vector3 _pos, Quaternion _rot, Vector3 _scale, int _anim)
	{
		WWW www = new WWW(_url);
		yield return www;
			
		if (string.IsNullOrEmpty(www.error)) 
		{
			if (_mainImg)
			{
				adHolder.renderer.material.mainTextureScale = Vector2.one; 
				adHolder.renderer.material.mainTexture = www.texture;
				// Stays hidden until every image is in; makeAdVisible shows it.
				adHolder.SetActive(false);
			} // if (_mainImg) end
			else
			{
				// Create new GameObject and pre-init this GameObject
				GameObject go = Instantiate(cpmbPart) as GameObject;
				go.SetActive(true);		
				// Parenting before setting local values makes them relative to the manager and its
				// adScale.
				go.transform.parent = transform;
				go.transform.localPosition = _pos;
				go.transform.rotation = _rot;
				go.transform.localScale = _scale;
				go.renderer.material.mainTexture = www.texture;
				go.GetComponent<CpmbAnimator>().Init(_anim);
				go.SetActive(false);
				adParts.Add(go);	
			} // if (_mainImg) else end
			
			// Any failed download skips this decrement, so the ad never becomes visible and only
			// the bar runs to its end.
			adPartsToFinish--;
			
			// ==================== Have all ad parts be loaded? now continue...
			if (adPartsToFinish < 1)
			{
				makeAdVisible(true); 
			}
			
		} // if error = null end
		else
			Debug.Log("LoadAd Error: " + www.error);
	
	} // LoadAd function end
	
	// ==================== Enabling ad items 
	void makeAdVisible(bool _visible)
	{	
		// Clicks on the ad are ignored until this flag is set.
		adLoaded = true;
		adBack.SetActive(false);
		roundLoad.gameObject.SetActive(false);
		loadText.SetActive(false);
		
		adHolder.SetActive(_visible);
		
		if (adParts.Count > 0)
		{
			for (int i = 0; i < adParts.Count; i++)
			{
				adParts[i].SetActive(_visible);
			}
		}
		
	} // makeAdVisible function end
	
	// ==================== Callback for click events
	void adClicked()
	{	
		// adURL comes from the server response, so only absolute http or https links are opened.
		if (adLoaded && isWebLink(adURL))
		{
			Application.OpenURL(adURL + "&domain=" + domain);
		}

	} // adClicked function end
	
	// ==================== Only absolute http/https links are opened in the browser
	private static bool isWebLink(string _url)
	{
		System.Uri uri;
		if (string.IsNullOrEmpty(_url) || !System.Uri.TryCreate(_url, System.UriKind.Absolute, out uri))
			return false;
		return uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps;
	}
	
	void cpmbButtonClicked()
	{
		// The first click expands the button; a second click within 3 seconds opens the network
		// site.
		if (!cpmbButtonOpened)
		{
			cpmbButton.transform.localScale = new Vector3(8.96f, 0.68f, 1.6f);
			cpmbButton.transform.localPosition = new Vector3(111.5f, -76.5f, -0.5f);
			cpmbButton.renderer.material.mainTextureScale = new Vector2(700f/ 1000f, 250f/ 1000f);
			cpmbButtonOpened = true;
			cpmbButtonTimer = 0;
		} // if (!cpmbButtonOpened) end
		else
			Application.OpenURL("http://adnetwork.example");
		
	} // cpmbButtonClicked function end
	
	float _t = 0;
	float _rot = 0;
	
	// ==================== Update is called once per frame
	void Update () 
	{
		if (Application.isPlaying)
		{
			UpdatePlay();
		}
		else
		{
			if (hideJalreVel)
			{
				if (adVisible)
				{
					roundLoad = transform.Find("cpmb_roundLoad");
					loadText = transform.Find("cpmb_LoadText").gameObject; 
					loadBack = transform.Find("cpmb_loadBack").gameObject; 
					adBack = transform.Find("cpmb_adBack").gameObject; 	
					topBar = transform.Find("cpmb_loadBar").gameObject;
					cpmbButton = transform.Find("cpmb_cpmbButton").gameObject; 
					
					adBack.SetActive(false);
					roundLoad.gameObject.SetActive(false);
					loadText.SetActive(false);
					loadBack.SetActive(false);
					topBar.SetActive(false);
					cpmbButton.SetActive(false);
					adVisible = false;
				}
			} // if (hideJalreVel) end
			else
			{
				if (!adVisible)
				{
					roundLoad = transform.Find("cpmb_roundLoad");
					loadText = transform.Find("cpmb_LoadText").gameObject; 
					loadBack = transform.Find("cpmb_loadBack").gameObject; 
					adBack = transform.Find("cpmb_adBack").gameObject; 	
					topBar = transform.Find("cpmb_loadBar").gameObject;
					cpmbButton = transform.Find("cpmb_cpmbButton").gameObject; 
					
					adBack.SetActive(true);
					roundLoad.gameObject.SetActive(true);
					loadText.SetActive(true);
					loadBack.SetActive(true);
					topBar.SetActive(true);
					cpmbButton.SetActive(true);
					adVisible = true;
				}
				
			} // if (hideJalreVel) else end
			
		}
		
		// Clamped above zero so the overlay never collapses to a zero or negative scale.
		if (adScale < 0.0001f)
			adScale = 0.0001f;
		
		adScaleVec.x = adScale;
		adScaleVec.y = adScale;
		adScaleVec.z = adScale;
		
		transform.localScale = adScaleVec;
		
	} // Update function end
	
	void UpdatePlay()
	{	
 		// ==================== Is ad loaded & progress bar still in work...
		if (adInProgress)
		{
			// Grows at 1.5 units per second until 11, so the bar takes about 7.3 seconds no matter
			// when the ad arrives.
			barValue += Time.deltaTime * 1.5f;
			if (barValue < 11)
			{
				topBar.transform.localScale = new Vector3(barValue, 1, 1);
				childBar.renderer.material.mainTextureScale = new Vector2(barValue, 1f);
				childBar.renderer.material.mainTextureOffset = new Vector2(-barValue * 2, 0f);
			} // if (barValue < 11) end
			else
			{
				roundLoad.gameObject.SetActive(false);
				loadText.SetActive(false);
				adInProgress = false;
				loadBack.SetActive(false);
				// Restarts at 1 so the shrink phase below lasts 1/5 of a second.
				barValue = 1;
			} // if (barValue < 11) else end
			
		} // if (adInProgress) end
		
		// ==================== Ad loaded, icon close and reset JalreVel
		if (!adInProgress && !barHidden && adVisible)
		{
			barValue -= Time.deltaTime * 5;
			if (barValue > 0)
			{
				// Width stays at the full 11 while the height shrinks to zero.
				topBar.transform.localScale = new Vector3(11, barValue, 1);
			} // if (barValue > 0) end
			else
			{
				barHidden = true;
				topBar.transform.localScale = new Vector3(0, 0, 0);
				if (hideAd)
				{
					reset();
				} // if (hideAd) end
				
				// The callback runs exactly once per showAd, because barHidden stays true until
				// the next reset.
				CallbackFunction ();
				
			} // if (barValue > 0) else end
			
		} // if (!adInProgress) end
		
		// ==================== Is ad still loading? : Rotating on the top for better user/player experience :)
		if (adInProgress && !adLoaded)
		{
			_t += Time.deltaTime;
			if (_t > 0.05f)
			{
				_t = 0;
				// Steps the spinner 45 degrees about every 0.05 seconds, one full turn every 8
				// steps.
				_rot += 45;
				
				roundLoad.localRotation = Quaternion.Euler(_rot, 90, 90);
			} // if (_t > 0.05f) end
			
		} // if (adInProgress && !adLoaded) end
		
		// ==================== Ad loaded and button expanded: collapse it back after 3 seconds
		if (adLoaded && cpmbButtonOpened)
		{
			cpmbButtonTimer += Time.deltaTime;
			if (cpmbButtonTimer >= 3)
			{
				cpmbButtonOpened = false;
				cpmbButtonTimer = 0;
				cpmbButton.transform.localScale = new Vector3(1.408f, 0.68f, 1.6f);
				cpmbButton.transform.localPosition = new Vector3(137.5f, -76.5f, -0.5f);
				cpmbButton.renderer.material.mainTextureScale = new Vector2(110f/ 1000f, 250f/ 1000f);
			} // if (cpmbButtonTimer >= 3) end
			
		} // if (adLoaded && cpmbButtonOpened) end
		
	} // UpdatePlay function end
	
} // CpmbManager class end
