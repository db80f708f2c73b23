using UnityEngine;
using UnityEngine.SocialPlatforms;


/// <summary>
/// Wrapper over PlayerPrefs. Setters always return true. Missing keys read as 0, empty string or
/// false.
/// </summary>
public static class PlayerPrefsExtended {

	// For convenient version controll of save data.
	// Add new key after using new saveable data field.
	// if does not have key mean initial version == 0 and other behavior may be applied. use default values only
	public const int CURRENT_SAVE_DATA_VERSION = 1;
	public const string SAVE_DATA_VERSION_KEY = "SAVE_DATA_VERSION";
	public const string PREMIUM_PURCHASE_COUNT_KEY = "PREMIUM_COUNT";
	public const string TOTAL_MATCHES_BEFORE_DISCONNECT_KEY = "TOTAL_MATCHES_BEFORE_DISCONNECT";
	/// <summary>
	/// Ends with an underscore, so it is used as a prefix for per-item keys.
	/// </summary>
	public const string ITEM_UNLOCK_SHOWN = "ITEM_UNLOCK_SHOWN_";

	public const string NEVER_SHOW_UNLOCK_MESSAGE = "NEVER_SHOW_UNLOCK_MESSAGE";
	
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	/// <summary>
	/// Returns whether a key was actually removed.
	/// </summary>
	public static bool DeleteKey(string key)
	{
		if( PlayerPrefs.HasKey( key ) )
		{
			PlayerPrefs.DeleteKey(key);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Also deletes SAVE_DATA_VERSION, so later reads see version 0.
	/// </summary>
	public static bool ClearAll()
	{
		PlayerPrefs.DeleteAll();
		return true;
	}

	public static bool SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		return true;
	}

	public static bool SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		return true;
	}

	/// <summary>
	/// Stored as the int 1 or 0.
	/// </summary>
	public static bool SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		return true;
	}

	public static int GetInt(string key)
	{
		if( PlayerPrefs.HasKey(key) )
		{
			return PlayerPrefs.GetInt(key);
		}
		return 0;
	}

	public static string GetString(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetString(key);
		}
		return string.Empty;
	}

	public static bool GetBool(string key)
	{
		bool r = false;
		// A missing key reads as 0, giving false. Only exactly 1 counts as true.
		if (PlayerPrefs.GetInt(key) == 1)
		{
			r = true;
		}
		return r;
	}
}
