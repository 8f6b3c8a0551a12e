using System;
using System.Collections;
using UnityEngine;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
#if UNITY_ADS
using UnityEngine.Advertisements;
#endif // UNITY_ADS
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.SavedGame;

public class GameServiceManager : MonoBehaviour {
	public static GameServiceManager Instance;
	public PlayerAvatarData playerInfo; 
	public DCSprite playerIcon;
	private Dictionary<string, IUserProfile> profileCache = new Dictionary<string, IUserProfile>();
	private Dictionary<string, Sprite> profileIconCache = new Dictionary<string, Sprite>();
	private Dictionary<string, bool> profileIconIsLoading = new Dictionary<string, bool>();

	private Dictionary<string, bool> achievementCache;

	public Sprite cpuIcon; 

	void Awake() {
		if (Instance != null || !StartFlag.isStart) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
		InitBuild ();
	}

	public void InitBuild() {
		// Create client configuration
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();

		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.DebugLogEnabled = true;

		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();

		achievementCache = new Dictionary<string, bool> ();
	}

	public void SignIn(Action<bool> callback = null) {
		
		if (! PlayGamesPlatform.Instance.IsAuthenticated()) {
			Social.localUser.Authenticate ((bool success) => {
				// 처리
				if (success) {
					PlayGamesLocalUser user = (PlayGamesLocalUser)Social.localUser;
					playerInfo = new PlayerAvatarData(user.id, user.userName, DataClass.Instance.userData.playerLevel.Level, user.AvatarURL);
					DataClass.Instance.userData.playerUName.Val = user.userName;
					if(GetMyIcon() != null) {
						playerIcon.Val = GetMyIcon();
					}
					else {
						LoadProfileIcon(playerInfo.avatarURL); 
					}
					LoadAchievement();
				}
				// 콜백 호출
				if(callback != null)
					callback.Invoke(success);
			});
		} else {
			if(callback != null)
				callback.Invoke(true);
		}
	}

	public void SignOut() {
		if (PlayGamesPlatform.Instance.IsAuthenticated ()) {
			PlayGamesPlatform.Instance.SignOut ();
		}
	}

	public bool IsAuthenticated() {
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

			
	public void ShowLeaderboardUI(string boardID = null) {
		if (string.IsNullOrEmpty(boardID)) {
			Social.ShowLeaderboardUI ();
		} else {
			PlayGamesPlatform.Instance.ShowLeaderboardUI (boardID);
		}
	}

	public void ShowAchievementsUI() {
		Social.ShowAchievementsUI ();
	}

	public void UnlockAchievement(string achievementID, Action<bool> callback = null) {
		if (achievementCache.ContainsKey (achievementID) && achievementCache [achievementID]) {
			if (callback != null) 
				callback.Invoke (true);
			return;
		}
		
		Social.ReportProgress(achievementID, 100.0, (bool success) => {
			if(callback != null)
				callback.Invoke(success);
			
			if(achievementCache.ContainsKey(achievementID))
				achievementCache[achievementID] = success;
			else
				achievementCache.Add(achievementID, success);
		});
	}

	public void IncrementAchievement(string achievementID, int step, Action<bool> callback = null) {
		PlayGamesPlatform.Instance.IncrementAchievement(achievementID, step, (bool success) => {
			if(callback != null)
				callback.Invoke(success);
		});
	}

	public void ReportScore(long score, string leaderboardID, Action<bool> callback = null) {
		Social.ReportScore (score, leaderboardID, (bool success) => {
			if(callback != null)
				callback.Invoke(success);
		});
	}

	public void LoadUserProfile(string[] users, Action<Dictionary<string, IUserProfile>> callback) {
		
		Social.LoadUsers (users, (IUserProfile[] userProfils) => {
			
			if(profileCache == null)
				profileCache = new Dictionary<string, IUserProfile>();
			
			for(int i=0; i<userProfils.Length; i++) {
				if(profileCache.ContainsKey(userProfils[i].id))
					continue;
				profileCache.Add(userProfils[i].id, userProfils[i]);		
			}				
			
			callback(profileCache);
		});
	}

	IUserProfile FindUser (IUserProfile[] users, string id) {
		IUserProfile r = null;

		for(int i=0; i<users.Length; i++) {
			if(users[i].id.Equals(id)) {
				r = users[i];
				break;
			}
		}

		return r;
	}

	public IUserProfile GetPlayerInfoFromId(string userId) {
		if (profileCache == null)
			return null;

		if (profileCache.ContainsKey (userId))
			return profileCache [userId];
		return null;
	}

	public Sprite GetProfileIcon(string url) {
		if(string.IsNullOrEmpty(url))
			return null;
		if(url.Equals("cpu")) {
			return cpuIcon;
		}
		if (profileIconCache == null || !profileIconCache.ContainsKey (url))
			return null;

		return profileIconCache [url];
	}

	public Sprite GetMyIcon() {		
		return GetProfileIcon (playerInfo.avatarURL);
	}

	public void LoadMyIcon() {
		LoadProfileIcon (playerInfo.avatarURL);
	}

	public void LoadProfileIcon(string url) {
		if (profileIconIsLoading == null)
			profileIconIsLoading = new Dictionary<string, bool> ();

		if(string.IsNullOrEmpty(url) || url.Equals("ios"))
			return;

		if(profileIconIsLoading.ContainsKey(url) && profileIconIsLoading[url] == true)
			return;
		
		if(profileIconCache != null && profileIconCache.ContainsKey(url))
			return;

		profileIconIsLoading [url] = true;
		StartCoroutine (LoadWWWProfileIcon (url));
	}

	public bool CheckProfileIcon(string url) {
		if (string.IsNullOrEmpty (url) || profileIconCache == null)
			return false;

		if(url.Equals("cpu"))
			return true;
		
		return profileIconCache.ContainsKey (url);
	}

	public void SetProfileIconCache(string key, Sprite icon) {
		if(string.IsNullOrEmpty(key))
			return;
		if (profileIconCache.ContainsKey (key) == false) {
			profileIconCache [key] = icon;
		}
	}

	private IEnumerator LoadWWWProfileIcon(string url) {
		if (!string.IsNullOrEmpty (url)) {
			if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || 
				Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
				WWW www = new WWW (url);
				yield return www;
				profileIconIsLoading [url] = false;
				Texture2D texture = www.texture;
				Debug.Log ("SetImage:" + texture.width + " X " + texture.height);
				if (texture.width > 10 && texture.height > 10) {
					profileIconCache [url] = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
					if (playerInfo.avatarURL.Equals (url)) {
						playerIcon.Val = profileIconCache [url];
					}
				}
				www.Dispose ();
				www = null;
			}
		}
	}


	public void CloudSave() {
		SignIn((bool success) => {
			if(success) {
				OpenCloudSaveData();
			}else {
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("noConnect"),string.Empty);
			}
		});
	}

	public void CloudLoad() {
		SignIn((bool success) => {
			if(success) {				
				OpenCloudLoadData();
			}else {
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("noConnect"),string.Empty);
			}
		});
	}

	private bool isSaving;

	private void OpenCloudSaveData() {
		isSaving = true;
		((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI ("Save game progress",1, true, true, OnSavedGameSelected);
	}


	private void OpenCloudLoadData() {
		isSaving = false;
		((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI ("Select saved game to load",1, false, false, OnSavedGameSelected);
	}

	private double totalPlayTime;

	public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game) {
		if (status == SelectUIStatus.SavedGameSelected) {
			string filename = game.Filename;

			if(isSaving) {
				if(filename == null || filename.Length ==0)
					filename = "save" + DateTime.Now.ToBinary();
			}
			((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);

		} else {
			// handle cancel or error
			ToasterMessage.Instance.SetSimpleMessage(Localization.Get("noCloud"),string.Empty);
		}
	}

	public void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {
			if(isSaving) {
				// handle reading or writing of saved game.
				Debug.Log("OnSavedGameOpened");
				SaveGame (game, DCFileManager.ToByteArray (DataClass.Instance.userData), DataClass.Instance.userData.totalPlayTime);
			} else {
				totalPlayTime = game.TotalTimePlayed.TotalSeconds;
				((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData (game, OnSavedGameLoaded);
			}
		} else {
			// handle error
			ToasterMessage.Instance.SetSimpleMessage(Localization.Get("noCloud"),"help_bt");
		}
	}

	private void SaveGame(ISavedGameMetadata game, string savedData, double playTime = 0) {
		TimeSpan totalPlaytime = TimeSpan.FromSeconds(playTime);
		SaveGame (game, Encoding.UTF8.GetBytes(savedData), totalPlaytime);
	}

	private void SaveGame(ISavedGameMetadata game, byte[] savedData, double playTime = 0) {
		Debug.Log ("TotalPlayTime : " + playTime);
		TimeSpan totalPlaytime = TimeSpan.FromSeconds(playTime);
		SaveGame (game, savedData, totalPlaytime);
	}

	private void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime) {
		var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		var builder = new SavedGameMetadataUpdate.Builder().WithUpdatedPlayedTime(totalPlaytime).WithUpdatedDescription ("Gem : " + DataClass.Instance.userData.gem.Val);
		var updatedMetadata = builder.Build();
		savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
	}

	public void OnSavedGameLoaded(SavedGameRequestStatus status, byte[] data) {
		if (status == SavedGameRequestStatus.Success) {
			ToasterMessage.Instance.SetSimpleMessage(Localization.Get("cloudLoadOK"),string.Empty);
			try {
				UserData beforeData = DataClass.Instance.userData;

				UserData LoadData = DCFileManager.ByteArrayToObject<UserData>(data);
				DCFileData tmp = DCFileManager.getFileData("userData", false);
				tmp.FileBody = LoadData;
				
				DataClass.Instance.userData = tmp.FileBody as UserData;
				DataClass.Instance.userData.DataInit();
				PurchaseHandler.Instance.CheckNonConsumable();
				DataClass.Instance.SaveUserData();
				
				GameControl.Instance.currentFsm.SendEvent("RESET_GAME");
			}
			catch {
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("cloudLoadNO"),string.Empty);
			}
			
		} else {
			ToasterMessage.Instance.SetSimpleMessage(Localization.Get("cloudLoadNO"),string.Empty);
		}
	} 
	
	public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {
			ToasterMessage.Instance.SetSimpleMessage(Localization.Get("cloudSaveOK"),string.Empty);
		} else {
			ToasterMessage.Instance.SetSimpleMessage(Localization.Get("cloudSaveNO"),string.Empty);
		}
	}

	public void LoadAchievement() {
		if (achievementCache == null)
			achievementCache = new Dictionary<string, bool> ();
		Social.LoadAchievements((IAchievement[] achievements) => {
			foreach(IAchievement eachAchievement in achievements) {
				if(achievementCache.ContainsKey(eachAchievement.id))
					achievementCache[eachAchievement.id] = eachAchievement.completed;
				else
					achievementCache.Add(eachAchievement.id, eachAchievement.completed);
			}
		});
	}
}
