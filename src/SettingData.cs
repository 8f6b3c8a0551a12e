/*
 * Holds user settings on a single SettingData.Instance and keeps them in PlayerPrefs. Awake claims
 * Instance; OnEnable then derives the byte key enter and calls LoadSetting, which reads each
 * setting or falls back to its default. SaveSetting writes everything back and flushes. Two
 * fields, the last free-bucks video ad and the last attendance, go through SetSequreString and
 * GetSequreString, which hash the entry name and encrypt the value with enter, so enter must be
 * set before either is called.
 */
using UnityEngine;

public class SettingData : MonoBehaviour
{
	public static SettingData Instance;

	public float musicVolume = 1f;
	public float effectVolume = 1f;
	public int fps = 60;
	public int tipEnable = 1;
	public int vSyncEnable = 1;
	public int controlType = 0; //0:둘다허용, 1:playmasker, 2:터치 고정
	public string language = "english";
	public float sensitive = 1f;
	public int socialLogin = 0; //0:logout, 1: login google, 2:login apple, 99:login etc
	public int facebookState = 0; //0:logout, 1:login
	public int twitterState = 0;

	public string lastFreeBucksVideoAd = string.Empty;
	public string lastAttendanceDate = string.Empty;

	public int tutorialStep = 0;
	public int primaryWeaponTipSeen = 0;
	public int secondaryWeaponTipSeen = 0;

	public DCAction<string> OnSettingChange;

	public string nationFlagCode = string.Empty;

	public byte[] enter;

	void Awake()
	{
		// A second instance, or any instance while StartFlag.isStart is false, destroys its own
		// GameObject, so Instance keeps the first one.
		if (Instance != null || !StartFlag.isStart)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			Instance = this;
		}
	}

	public static string GetLanCodeAtAppStart()
	{
		string lanCode = "english";

		switch (Application.systemLanguage)
		{
			case SystemLanguage.Korean: lanCode = "korean"; break;
			case SystemLanguage.Japanese: lanCode = "japanese"; break;
			case SystemLanguage.ChineseSimplified: lanCode = "simpleChinese"; break;
			case SystemLanguage.Vietnamese: lanCode = "vietnamese"; break;
			case SystemLanguage.Thai: lanCode = "thai"; break;
			case SystemLanguage.Indonesian: lanCode = "indonesian"; break;
			case SystemLanguage.ChineseTraditional: lanCode = "traditionalChinese"; break;
			case SystemLanguage.French: lanCode = "french"; break;
			case SystemLanguage.Italian: lanCode = "italian"; break;
			case SystemLanguage.Spanish: lanCode = "spanish"; break;
			case SystemLanguage.Portuguese: lanCode = "portuguese"; break;
			case SystemLanguage.Russian: lanCode = "russian"; break;
			case SystemLanguage.German: lanCode = "german"; break;
			case SystemLanguage.Arabic: lanCode = "arabic"; break;
			default: break;
		}
		
		// A saved "language" wins over the system mapping. System Korean with no saved key gives
		// "korean", but a saved "french" gives "french".
		return PlayerPrefs.HasKey("language")? PlayerPrefs.GetString("language") : lanCode;
	}

	private string GetNationFlagCode()
	{
		// Languages not listed here, such as Thai or Vietnamese, give "undefined"; this table
		// covers fewer languages than GetLanCodeAtAppStart.
		string result = "undefined";
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Korean: result = "kor"; break;
			case SystemLanguage.Japanese: result = "jpn"; break;
			case SystemLanguage.Russian: result = "rus"; break;
			case SystemLanguage.French: result = "fra"; break;
			case SystemLanguage.Indonesian: result = "indonesia"; break;
			case SystemLanguage.Portuguese: result = "por"; break;
			case SystemLanguage.German: result = "ger"; break;
			case SystemLanguage.ChineseSimplified: result = "chn"; break;
			case SystemLanguage.Italian: result = "ita"; break;
			default: break;
		}
		return result;
	}

	//PlayerPrefs 를 이용해 저장된 사용자 설정 가져옴
	public void LoadSetting()
	{
		musicVolume = PlayerPrefs.HasKey("musicVolume") ? PlayerPrefs.GetFloat("musicVolume") : 1f;
		effectVolume = PlayerPrefs.HasKey("effectVolume") ? PlayerPrefs.GetFloat("effectVolume") : 1f;
		fps = PlayerPrefs.HasKey("fps") ? PlayerPrefs.GetInt("fps") : 60;
		tipEnable = PlayerPrefs.HasKey("tipEnable") ? PlayerPrefs.GetInt("tipEnable") : 1;
		vSyncEnable = PlayerPrefs.HasKey("vSyncEnable") ? PlayerPrefs.GetInt("vSyncEnable") : 1;
		controlType = PlayerPrefs.HasKey("controlType") ? PlayerPrefs.GetInt("controlType") : 0;
		language = GetLanCodeAtAppStart();
		sensitive = PlayerPrefs.HasKey("sensitive") ? PlayerPrefs.GetFloat("sensitive") : 1f;
		socialLogin = PlayerPrefs.HasKey("socialLogin") ? PlayerPrefs.GetInt("socialLogin") : 0;
		facebookState = PlayerPrefs.HasKey("facebookState") ? PlayerPrefs.GetInt("facebookState") : 0;
		twitterState = PlayerPrefs.HasKey("twitterState") ? PlayerPrefs.GetInt("twitterState") : 0;

		// Both are decrypted with enter, so they depend on OnEnable having set it; an entry that
		// was never saved loads as an empty string.
		lastFreeBucksVideoAd = GetSequreString("lastFreeBucksVideoAd", enter);
		lastAttendanceDate = GetSequreString("lastAttendanceDate", enter);

		tutorialStep = PlayerPrefs.HasKey("tutorialStep") ? PlayerPrefs.GetInt("tutorialStep") : 0;
		primaryWeaponTipSeen = PlayerPrefs.HasKey("primaryWeaponTipSeen") ? PlayerPrefs.GetInt("primaryWeaponTipSeen") : 0;
		secondaryWeaponTipSeen = PlayerPrefs.HasKey("secondaryWeaponTipSeen") ? PlayerPrefs.GetInt("secondaryWeaponTipSeen") : 0;

		// The saved code is preferred; the system-language guess is used only when none was ever
		// saved.
		nationFlagCode = PlayerPrefs.HasKey("nationFlagCode") ? PlayerPrefs.GetString("nationFlagCode") : GetNationFlagCode();

		// Raises a saved sensitivity below 1 up to 1, so 0.5 becomes 1, while larger values pass
		// through unchanged.
		if (sensitive < 1f)
			sensitive = 1f;

		Localization.language = language;

		QualitySettings.vSyncCount = 1;
		Application.targetFrameRate = 30;

		Application.runInBackground = false;
	}

	public int IsReview
	{
		get{ return PlayerPrefs.GetInt("reviewFirst", 0); }
		set{ PlayerPrefs.SetInt("reviewFirst", value);}
	}

	//현재 설정 저장
	public void SaveSetting()
	{
		PlayerPrefs.SetFloat("musicVolume", musicVolume);
		PlayerPrefs.SetFloat("effectVolume", effectVolume);
		PlayerPrefs.SetInt("fps", fps);
		PlayerPrefs.SetInt("tipEnable", tipEnable);
		PlayerPrefs.SetInt("vSyncEnable", vSyncEnable);
		PlayerPrefs.SetInt("controlType", controlType);
		PlayerPrefs.SetString("language", language);
		PlayerPrefs.SetFloat("sensitive", sensitive);
		PlayerPrefs.SetInt("socialLogin", socialLogin);
		PlayerPrefs.SetInt("facebookState", facebookState);
		PlayerPrefs.SetInt("twitterState", twitterState);

		// Written under MD5-derived entry names and encrypted, so they can be read back only
		// through GetSequreString with the same enter key.
		SetSequreString("lastFreeBucksVideoAd", lastFreeBucksVideoAd, enter);
		SetSequreString("lastAttendanceDate", lastAttendanceDate, enter);

		PlayerPrefs.SetInt("tutorialStep", tutorialStep);
		PlayerPrefs.SetInt("primaryWeaponTipSeen", primaryWeaponTipSeen);
		PlayerPrefs.SetInt("secondaryWeaponTipSeen", secondaryWeaponTipSeen);

		PlayerPrefs.SetString("nationFlagCode", nationFlagCode);

		// Flushes all pending PlayerPrefs writes to disk.
		PlayerPrefs.Save();
	}

	void OnEnable()
	{
		string s = string.Empty;
		for (int i = 0; i < 10; ++i)
		{
			s += System.Convert.ToString((char)(97 + ((i * 17) % 26)));
		}

		// enter comes from a seed built by a fixed formula, so every run yields the same key. It
		// is set before LoadSetting because the encrypted fields need it.
		enter = GetSecretKey(s);

		LoadSetting();
	}

	public byte[] GetSecretKey(string seedKey)
	{
		// An MD5 hash is 16 bytes, which is a key length TripleDES accepts.
		var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] md5Hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(seedKey));
		return md5Hash;
	}

	public static void SetSequreString(string _key, string _value, byte[] _secret)
	{
		var enc = System.Security.Cryptography.MD5.Create();

		// The PlayerPrefs entry name is the MD5 hash of the logical key decoded as UTF-8 text;
		// GetSequreString repeats this step to find the same entry.
		byte[] _convertedKey = enc.ComputeHash(System.Text.Encoding.UTF8.GetBytes(_key));

		string newKey = System.Text.Encoding.UTF8.GetString(_convertedKey);

		byte[] _Buffer = System.Text.Encoding.UTF8.GetBytes(_value);

		System.Security.Cryptography.TripleDES DES = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
		DES.Key = _secret;
		// Uses TripleDES in ECB mode with the library's default PKCS7 padding, so even an empty
		// value encrypts to one 8-byte block, which Base64 turns into 12 characters.
		DES.Mode = System.Security.Cryptography.CipherMode.ECB;

		System.Security.Cryptography.ICryptoTransform DESEncrypt = DES.CreateEncryptor();

		byte[] Buffer = DESEncrypt.TransformFinalBlock(_Buffer, 0, _Buffer.Length);

		string str = System.Convert.ToBase64String(Buffer);

		PlayerPrefs.SetString(newKey, str);
	}

	public static string GetSequreString(string _key, byte[] _secret)
	{
		var enc = System.Security.Cryptography.MD5.Create();

		byte[] _convertedKey = enc.ComputeHash(System.Text.Encoding.UTF8.GetBytes(_key));

		string newKey = System.Text.Encoding.UTF8.GetString(_convertedKey);

		// An absent entry returns empty instead of being decrypted, which is how a first launch
		// reads the two encrypted fields.
		if (!PlayerPrefs.HasKey(newKey))
		{
			return string.Empty;
		}

		string _str = PlayerPrefs.GetString(newKey);

		// Invalid Base64 in the stored entry throws FormatException here; otherwise these steps
		// reverse SetSequreString.
		byte[] Buffer = System.Convert.FromBase64String(_str);

		System.Security.Cryptography.TripleDES DES = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
		DES.Key = _secret;
		DES.Mode = System.Security.Cryptography.CipherMode.ECB;

		System.Security.Cryptography.ICryptoTransform DESDecrypt = DES.CreateDecryptor();

		byte[] RetBuffer = DESDecrypt.TransformFinalBlock(Buffer, 0, Buffer.Length);

		string result = System.Text.Encoding.UTF8.GetString(RetBuffer);

		return result;
	}

	//오늘 일일출석체크 했는지
	public bool CheckLastAttendanceDate()
	{
		// The stored text is an OLE Automation day count. Empty maps to 0, the OLE base date, so
		// the first check returns true.
		double tempDate = System.Convert.ToDouble(string.IsNullOrEmpty(lastAttendanceDate) ? "0" : lastAttendanceDate);
		System.DateTime tt = System.DateTime.FromOADate(tempDate);
		System.TimeSpan ts = System.DateTime.Today - tt;

		// Both sides are midnights, so the difference is in whole days: a value stored today gives
		// 0 and false, and one stored yesterday gives 1 and true.
		if (ts.TotalDays >= 1)
		{
			return true;
		}

		return false;
	}

	public void UpdateLastAttendanceDate()
	{
		// Also writes the encrypted value to PlayerPrefs right away, so a later LoadSetting sees
		// it even without a SaveSetting call.
		lastAttendanceDate = System.DateTime.Today.ToOADate().ToString();
		SetSequreString("lastAttendanceDate", lastAttendanceDate, enter);
	}
}
