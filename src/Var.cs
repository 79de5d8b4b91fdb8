using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Var
{
	//tunables
	public static float minLoadingTime = 1.5f;
	public static int maxDeathsInLevel = 3;
	public static float reviveDeathPeriod = 2f;
	public static float minRevivePercentage = 0.3f;
	public static int interstitialFrequency = 3;
	public static int interstitialWinGain = 1;
	public static int intersititialDeathGain = 1;
	public static int interstitialRewardLose = 1;
	public static int telbetorSquareWaitTime = 5;
	public static int adGemReward = 25;
	public static Color goreColor = new Color(0.4f, 0.02f, 0.02f, 1);
	public static string leaderboardAndroid = "CgkIlevelsReached";
	public static string leaderboardIOS = "levels_reached";

	//saved
	public static int currentLevel = 1;
	public static bool heroChosen;
	public static bool adsEnabled = true;
	public static double score;
	public static int revivePotionCount;
	public static int runsSinceRevivePotion;
	public static List<string> unlockedHeadSkins = new List<string>();
	public static List<string> unlockedTorsoSkins = new List<string>();
	public static List<string> unlockedLegSkins = new List<string>();
	public static List<string> unlockedWeapons = new List<string>();
	public static List<string> remainingFillBag = new List<string>();
	public static int deathsInLevel;
	public static int interstitialCount;
	public static int telbetorSquareWaits;
	public static bool firstRunEver = true;
	public static string versionNumber;
	public static bool hadSuccessfulLogin;
	public static bool needsRateUs;
	public static bool needsNativeRate;

	//session
	public static bool firstRunInSession = true;
	public static bool analyticsInit = true;
	public static bool canRevive = true;
	public static bool interstitialTried;
	public static bool loggedIn;
	public static bool needsTutorial;
	public static bool reviveSpawned;
	public static bool wonLastRun;
	public static float levelLength;
	public static List<CollectedObject> collectedObjects = new List<CollectedObject>();

	static bool loaded;

	public static void Load()
	{
		if (loaded)
			return;
		loaded = true;
		Sync(false);
		//a new install has no older version to update from
		if (firstRunEver)
			versionNumber = Application.version;
	}

	//stores the running version, but versionNumber keeps the one loaded at launch for HadUpdate
	public static void Save()
	{
		Sync(true);
		PlayerPrefs.SetString("versionNumber", Application.version);
		PlayerPrefs.Save();
	}

	//one list for both directions, so save and load always match
	static void Sync(bool save)
	{
		Int(save, "currentLevel", ref currentLevel);
		Bool(save, "heroChosen", ref heroChosen);
		Bool(save, "adsEnabled", ref adsEnabled);
		string s = score.ToString("R", CultureInfo.InvariantCulture);
		Str(save, "score", ref s);
		if (s != null)
			score = double.Parse(s, CultureInfo.InvariantCulture);
		Int(save, "revivePotionCount", ref revivePotionCount);
		Int(save, "runsSinceRevivePotion", ref runsSinceRevivePotion);
		List(save, "unlockedHeadSkins", ref unlockedHeadSkins);
		List(save, "unlockedTorsoSkins", ref unlockedTorsoSkins);
		List(save, "unlockedLegSkins", ref unlockedLegSkins);
		List(save, "unlockedWeapons", ref unlockedWeapons);
		List(save, "remainingFillBag", ref remainingFillBag);
		Int(save, "deathsInLevel", ref deathsInLevel);
		Int(save, "interstitialCount", ref interstitialCount);
		Int(save, "telbetorSquareWaits", ref telbetorSquareWaits);
		Bool(save, "firstRunEver", ref firstRunEver);
		Str(save, "versionNumber", ref versionNumber);
		Bool(save, "hadSuccessfulLogin", ref hadSuccessfulLogin);
		Bool(save, "needsRateUs", ref needsRateUs);
		Bool(save, "needsNativeRate", ref needsNativeRate);
	}

	static void Int(bool save, string key, ref int value)
	{
		if (save)
			PlayerPrefs.SetInt(key, value);
		else
			value = PlayerPrefs.GetInt(key, value);
	}

	static void Bool(bool save, string key, ref bool value)
	{
		int i = value ? 1 : 0;
		Int(save, key, ref i);
		value = i == 1;
	}

	//loads null when the key is absent
	static void Str(bool save, string key, ref string value)
	{
		if (save)
			PlayerPrefs.SetString(key, value);
		else
			value = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
	}

	static void List(bool save, string key, ref List<string> value)
	{
		string s = string.Join(",", value);
		Str(save, key, ref s);
		if (!save)
			value = string.IsNullOrEmpty(s) ? new List<string>() : new List<string>(s.Split(','));
	}

	public static IEnumerator GetRemoteSettings(float startTime)
	{
		yield return null;
		interstitialFrequency = RemoteSettings.GetInt("interstitialFrequency", interstitialFrequency);
		minRevivePercentage = RemoteSettings.GetFloat("minRevivePercentage", minRevivePercentage);
		Debug.Log("Remote settings loaded in " + (Time.time - startTime) + " s");
	}
}
