// Stand-in for the Android Native plug-in's AdMob controller and banners (ad service); not the real plug-in.
// A plain ad service: every ad request fills. Events reach the listeners on the engine's next frame
// (the controller is a component that delivers them in Update), as the device plug-in calls back later.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER, MEDIUM_RECTANGLE }

public class AndroidAdMobController : MonoBehaviour
{
	static AndroidAdMobController _instance;

	public static AndroidAdMobController instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("AndroidAdMobController");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<AndroidAdMobController>();
			}
			return _instance;
		}
	}

	bool interstitialLoaded;

	readonly Dictionary<string, List<Action>> listeners = new Dictionary<string, List<Action>>();
	List<Action> pending = new List<Action>();

	public void Init(string bannerID, string interstitialID)
	{
	}

	public void AddTestDevice(string deviceId)
	{
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner(size);
		Later(() => {
			banner.Loaded();
			Raise("on_banner_ad_loaded");
		});
		return banner;
	}

	public void addEventListener(string eventName, Action handler)
	{
		List<Action> list;
		if (!listeners.TryGetValue(eventName, out list)) listeners[eventName] = list = new List<Action>();
		list.Add(handler);
	}

	public void LoadInterstitialAd()
	{
		Later(() => {
			interstitialLoaded = true;
			Raise("on_interstitial_ad_loaded");
		});
	}

	/// <summary>Shows a loaded interstitial: opened next frame, closed by the player the frame after.</summary>
	public void ShowInterstitialAd()
	{
		if (!interstitialLoaded)
		{
			Debug.Log("ad service: no interstitial loaded to show");
			return;
		}
		interstitialLoaded = false;
		Later(() => {
			Raise("on_interstitial_ad_opened");
			Later(() => Raise("on_interstitial_ad_closed"));
		});
	}

	void Later(Action action)
	{
		pending.Add(action);
	}

	void Raise(string eventName)
	{
		Debug.Log("ad service: " + eventName);
		List<Action> list;
		if (listeners.TryGetValue(eventName, out list))
			foreach (Action handler in list.ToArray()) handler();
	}

	void Update()
	{
		List<Action> now = pending;
		pending = new List<Action>();
		foreach (Action action in now) action();
	}
}

public class GoogleMobileAdBanner
{
	readonly GADBannerSize size;

	internal GoogleMobileAdBanner(GADBannerSize size)
	{
		this.size = size;
	}

	/// <summary>Shown as soon as it has loaded.</summary>
	public bool ShowOnLoad { get; set; }
	public bool IsLoaded { get; private set; }

	public void Show()
	{
		Debug.Log("ad service: " + size + " banner shown");
	}

	public void Hide()
	{
		Debug.Log("ad service: " + size + " banner hidden");
		ShowOnLoad = false;
	}

	internal void Loaded()
	{
		IsLoaded = true;
		if (ShowOnLoad) Show();
	}
}
