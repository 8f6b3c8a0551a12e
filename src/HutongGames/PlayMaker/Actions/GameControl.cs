/*
 * Keeps one persistent controller that owns a stack of FSM entities, each wrapping a PlayMaker
 * machine, and exposes the top one as currentFsm for other code to send events to. Pushing removes
 * every stacked entity of the same or higher layer, and both push and pop clear open menus except
 * those static in both the outgoing and incoming entity. It also counts nested pauses of
 * Time.timeScale, routes Escape to the top tagged menu, and shows exit and return-to-title
 * dialogues. Two PlayMaker actions let states push or pop entities by name.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameControl : MonoBehaviour
{
    public static GameControl Instance = null;

    public Dictionary<string, FsmEntity> fsmEntityPrefabDict;
    public List<FsmEntity> fsmEntityPrefabs;
    public PlayMakerFSM currentFsm;

    /// <summary>
    /// The top entity is the active one; currentFsm mirrors its fsm, or is null once the stack
    /// empties.
    /// </summary>
    public Stack<FsmEntity> fsmStack;

    public DCAction OnLevelLoadEnd;

    [HideInInspector]
    public bool exitMenuIsPop;

    [HideInInspector]
    public int screenWidth;
    [HideInInspector]
    public int screenHeight;

    /// <summary>
    /// Nesting count for PauseGame and ResumeGame; backupTimeScale holds the scale seen at the
    /// first pause.
    /// </summary>
    public static int pauseDepth;
    public static float backupTimeScale;

    void Awake()
    {
        exitMenuIsPop = false;
        // A second copy, or one created before StartFlag.isStart is set, destroys itself, so only
        // the first qualifying instance survives scene loads.
        if (GameControl.Instance != null || !StartFlag.isStart)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;

        PrepareFsmEntity();
        PushFsmEntity(fsmEntityPrefabs[0].name);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        screenWidth = Screen.width;
        screenHeight = Screen.height;
    }

    public void PushFsmEntity(string fsmEntityName)
    {
        if (fsmStack == null)
        {
            fsmStack = new Stack<FsmEntity>();
        }

        FsmEntity prefab;
        // Inspector prefabs win over same-named assets under Resources/fsm; a name found in
        // neither is logged and leaves the stack unchanged.
        if (fsmEntityPrefabDict.ContainsKey(fsmEntityName))
        {
            prefab = fsmEntityPrefabDict[fsmEntityName];
        }
        else
        {
            var fsmObj = Resources.Load<GameObject>(string.Format("fsm/{0}", fsmEntityName));
            if (fsmObj == null)
            {
                DCLog.Log("no fsm in resource : " + fsmEntityName);
                return;
            }
            prefab = fsmObj.GetComponent<FsmEntity>();
        }

        // PX431-8
        // if current FSM level is lower or same with new one, current FSM will be removed
        int newFsmLayer = prefab.layerNum;
        if (MenuProvider.Instance != null)
        {
            List<string> saveObjects;
            // Kept menus are those static in both the current top and the new prefab, read before
            // any popping; with an empty stack all the prefab's static menus are kept.
            if (fsmStack.Count == 0)
            {
                saveObjects = prefab.staticMenuNames;
            }
            else
            {
                saveObjects = fsmStack.Peek().staticMenuNames.Intersect(prefab.staticMenuNames).ToList();
            }
            MenuProvider.Instance.ClearAllActiveMenu(false, saveObjects);
        }

        // Example: with layers 0, 1, 2 stacked, pushing a layer-1 entity destroys the 2 and the 1,
        // leaving 0 under the new one.
        while (fsmStack.Count > 0 && fsmStack.Peek().layerNum >= newFsmLayer)
        {
            FsmEntity exFsmEntity = fsmStack.Pop();
            exFsmEntity.DestroyFsmObj();
        }

        FsmEntity fsmEntity = prefab.InstaceFsmObj(transform);
        fsmStack.Push(fsmEntity);
        currentFsm = fsmEntity.fsm;
    }

    public void PopFsmEntity(string eventName = null)
    {
        if (fsmStack == null)
        {
            fsmStack = new Stack<FsmEntity>();
        }

        if (fsmStack.Count <= 0)
        {
            return;
        }

        // Popped first, so the saved menus are those shared by it and the entity now revealed
        // below.
        FsmEntity preFsmEntity = fsmStack.Pop();

        // PX431-8 
        if (MenuProvider.Instance != null)
        {
            List<string> saveObjects;

            if (fsmStack.Count == 0)
            {
                saveObjects = preFsmEntity.staticMenuNames;
            }
            else
            {
                saveObjects = fsmStack.Peek().staticMenuNames.Intersect(preFsmEntity.staticMenuNames).ToList();
            }
            MenuProvider.Instance.ClearAllActiveMenu(false, saveObjects);
        }

        preFsmEntity.DestroyFsmObj();

        if (fsmStack.Count > 0)
        {
            currentFsm = fsmStack.Peek().fsm;
            // With no event name, the revealed machine gets BACK if its active state has a BACK
            // transition, otherwise it returns to its previous state.
            if (string.IsNullOrEmpty(eventName))
            {
                foreach (var transition in currentFsm.Fsm.ActiveState.Transitions)
                {
                    if (transition.EventName == "BACK")
                    {
                        currentFsm.SendEvent("BACK");
                        return;
                    }
                }
                currentFsm.Fsm.GotoPreviousState();
            }
            else
            {
                currentFsm.SendEvent(eventName);
            }
        }
        else
        {
            currentFsm = null;
        }
    }

    public void PrepareFsmEntity()
    {
        if (fsmEntityPrefabDict == null)
        {
            fsmEntityPrefabDict = new Dictionary<string, FsmEntity>();
        }
        for (int i = 0; i < fsmEntityPrefabs.Count; i++)
        {
            // Duplicate names keep the first prefab.
            if (!fsmEntityPrefabDict.ContainsKey(fsmEntityPrefabs[i].name))
            {
                fsmEntityPrefabDict.Add(fsmEntityPrefabs[i].name, fsmEntityPrefabs[i]);
            }
        }
    }

    public static void PauseGame()
    {
        // Example: two PauseGame calls then one ResumeGame leave time stopped; a second ResumeGame
        // restores the saved scale, or 1 if it was 0.
        if (pauseDepth == 0)
        {
            backupTimeScale = Time.timeScale;
        }
        pauseDepth++;
        Time.timeScale = 0f;
    }

    public static void ResumeGame()
    {
        pauseDepth--;
        if (pauseDepth < 0)
        {
            pauseDepth = 0;
        }
        if (pauseDepth <= 0)
        {
            Time.timeScale = backupTimeScale == 0 ? 1f : backupTimeScale;
        }
    }

    public static void ForcedResume()
    {
        // Leaves pauseDepth unchanged.
        Time.timeScale = 1;
        DCLog.Log("ForcedResume_Time.timeScale = " + Time.timeScale);
    }

    // System

    public void BackEventProc()
    {
        FsmMain.flowDirect = false;

        // While a full-screen ad shows, back input is ignored; otherwise the top tagged menu's tag
        // picks the handling, and other tags do nothing.
        if (GameData.isFullScreenAdsDisplayed)
        {
            // ignore inputs
            return;
        }

        var obj = MenuProvider.GetTopMenuHasTag();
        if (obj != null)
        {
            switch (obj.tag)
            {
                case "UITip":
                case "UIDontBack":
                    obj.gameObject.SendMessage("BackEvent", SendMessageOptions.DontRequireReceiver);
                    break;
                case "UIBackable":
                    currentFsm.SendEvent("BACK");
                    break;
                case "UIOverlap":
                    MenuProvider.Instance.PeelMenu(obj.name);
                    break;
                case "UIInstance":
                    obj.SendMessage("ButtonActSelect", 1, SendMessageOptions.DontRequireReceiver);
                    MenuProvider.Instance.DestroyMenu(obj.transform);
                    break;
                case "UICover":
                    obj.SendMessage("ButtonActSelect", 1, SendMessageOptions.DontRequireReceiver);
                    MenuProvider.Instance.CloseMenu(obj.transform);
                    break;
                case "UIBase":
                    PopAppExitDialogue();
                    break;
            }
        }
    }

    [HideInInspector]
    public Transform exitDlg;

    public void PopAppExitDialogue()
    {
        // Blocks a second exit dialogue until the player declines in CallbackExit.
        if (exitMenuIsPop)
            return;

        DCLog.Log("Pop EXIT MENU");
        exitDlg = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor");
        exitDlg.GetComponent<MenuDialogue>().Init(Localization.Get("exitGame").ToUpper(), Localization.Get("exit").ToUpper(), Localization.Get("no").ToUpper(), CallbackExit);
        exitMenuIsPop = true;
    }

    void CallbackExit(int selectNum)
    {
        MenuProvider.Instance.CloseMenu(exitDlg);
        if (selectNum == 0)
        {
            DCLog.Log("EXIT!");
            StartCoroutine(QuitApp());
        }
        else
        {
            exitMenuIsPop = false;
        }
    }

    IEnumerator QuitApp()
    {
        MenuProvider.Instance.OpenMenu("loadingCover");
        // Unscaled wait, so it still ends while timeScale is 0.
        yield return new WaitForSecondsRealtime(0.1f);

        Application.Quit();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!StartFlag._isSceneLoad)
                BackEventProc();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            // Runs on return from the background, only when enabled and the game is not paused.
            if (GameData.enableReturnToGamePause && Time.timeScale > 0f)
            {
                OpenReturnToTitleDlg();
            }
        }
    }

    public void OpenReturnToTitleDlg()
    {
        var dlg = MenuProvider.Instance.InstanceMenu("MenuDialogue", "UIAnchor").GetComponent<MenuDialogue>();
        dlg.Init(Localization.Get("exitToTitle").ToUpper(), Localization.Get("exit").ToUpper(), Localization.Get("resume").ToUpper(), CallbackPause);
    }

    void CallbackPause(int num)
    {
		if (num == 0)
        {
			// Any other choice does nothing here.
			GameControl.Instance.currentFsm.SendEvent("EXITGAME");
        }

    }
}


namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Both actions act on the GameControl singleton and call Finish at once, so their state never
    /// waits.
    /// </summary>
    [ActionCategory("LANVOMEX")]
    public class PMPopFSM : FsmStateAction
    {
        public string eventName;

        public override void OnEnter()
        {
            global::GameControl.Instance.PopFsmEntity(eventName);
            Finish();
        }
    }

    [ActionCategory("LANVOMEX")]
    public class PMPushFSM : FsmStateAction
    {
        public string fsmName;

        public override void OnEnter()
        {
            global::GameControl.Instance.PushFsmEntity(fsmName);
            Finish();
        }
    }
}
