/*
 * Shows a startup screen that loads the next scene and fills a progress gauge. Awake applies the
 * saved language code, empties the gauge and calls `interect.TabSelect(-1)`. Once `waitTime`
 * seconds have passed since Start, Update calls `TabSelect(0)`. The start button calls
 * `TabSelect(1)`. If no `SettingData` exists or `socialLogin` is 0, it signs in through
 * `GameServiceManager` first; otherwise it starts `StartLoad` at once. Escape quits the
 * application.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneUI : MonoBehaviour {

	public string sceneName;
	public UnityEngine.UI.Image gaugeImage;
	public DCTab interect;

	public float waitTime = 1f;
	float startTime;
	bool isStart;
	/// <summary>
	/// Makes the first Escape press the only one that calls `Application.Quit`.
	/// </summary>
	bool isQuit = false;

	void Awake()
	{
		string code = SettingData.GetLanCodeAtAppStart();
		Localization.language = code;

		gaugeImage.fillAmount = 0f;
		interect.TabSelect(-1);
	}

	void Start()
	{
		startTime = Time.time;
		isStart = true;
	}

	void TurnOnBtn()
	{
		interect.TabSelect(0);
	}

	public IEnumerator StartLoad(string strSceneName)
	{
		// Loading starts 0.1 seconds after the coroutine begins.
		yield return new WaitForSeconds(0.1f);
		
		AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(strSceneName);
		
		while(!async.isDone) {
			// The gauge fills to only 80% of the load progress, so a progress of 0.9 gives a fill
			// of 0.72.
			gaugeImage.fillAmount = async.progress * 0.8f;
			yield return true;
		}
	}
	
	public void ButtonAct_Start()
	{

		interect.TabSelect(1);

		// With no settings instance or `socialLogin` equal to 0, loading goes through the sign-in
		// path.
		if(SettingData.Instance == null || SettingData.Instance.socialLogin == 0)
			ExecuteStart();
		else
			StartCoroutine(StartLoad(sceneName));
	}

	private void ExecuteStart()
	{
		SignToSocialInLoading();
	}

	public void SignToSocialInLoading()
	{
		GameServiceManager.Instance.SignIn(LoginReceiveInLoading);
	}

	void LoginReceiveInLoading(bool isLogin)
	{
		// Both sign-in outcomes start the same scene load.
		if(isLogin)
		{
			StartCoroutine(StartLoad(sceneName));
		}
		else
		{
			StartCoroutine(StartLoad(sceneName));
		}
	}
	
	void Update()
	{
		if(isStart && Time.time > startTime + waitTime)
		{
			isStart = false;
			TurnOnBtn();
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!isQuit)
			{
				
				isQuit = true;
				Application.Quit();
			}
		}
	}
}
