/*
 * Wraps native iOS functions for iCloud storage in a lazily created singleton component. Every
 * native call is skipped in the editor. LoadCloud stores a handler, and SetLog later passes a
 * received string to it, along with whether that string is non-empty.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class ICloudManager : MonoBehaviour
{
	public static ICloudManager GetInstance()
	{
		// The first call builds a GameObject named ICloudManager and attaches this component;
		// later calls return the same instance.
		if (_instance == null)
		{
			GameObject go = new GameObject("ICloudManager");
			_instance = go.AddComponent<ICloudManager>();
		}
		return _instance;
	}

	void Awake()
	{
	}

	[DllImport ("__Internal")]
	private static extern void iCloudInit();
	
	[DllImport ("__Internal")]
	private static extern void iCloudSaveData(string strMessage);

	[DllImport ("__Internal")]
	private static extern void iCloudLadData();

	[DllImport ("__Internal")]
	private static extern void setString(string key, string msg);
	
	[DllImport ("__Internal")]
	private static extern void getString(string key);
	
	public void InitCloud()
	{
		Debug.Log ("InitCloud");
		if(Application.isEditor == false)
			iCloudInit();
	}

	public void SaveCloud(string strMessage)
	{
		Debug.Log ("UnityLog1");
		if(Application.isEditor == false)
			iCloudSaveData (strMessage);
	}

	private Action<string, bool> selectAction;

	public void LoadCloud(Action<string, bool> handler = null)
	{
		Debug.Log ("UnityLog1");

		// Each call replaces the stored handler, so only the latest LoadCloud caller is notified.
		selectAction = handler;

		if(Application.isEditor == false)
			iCloudLadData();
		
	}
	
	public void SetString(string key, string msg) 
	{
		if(Application.isEditor == false)
			setString(key, msg);
	}
	
	public void GetString(string key) 
	{
		if(Application.isEditor == false)
			getString(key);
	}

	public void SetLog(string _strLog)
	{
		Debug.Log ("Set UnityLog : " + _strLog);

		bool isSuccess = false;

		// A null or empty string counts as failure; any other text counts as success.
		if(string.IsNullOrEmpty(_strLog)) {
		}else {
			isSuccess = true;
		}

		if (selectAction != null) {
			selectAction(_strLog, isSuccess);
		}
	}

	public void GetStringIOS(string _msg) 
	{
		Debug.Log ("Set UnityLog : " + _msg);
	}

	private static ICloudManager _instance;
}
