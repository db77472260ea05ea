/*
 * Drives a scenario scene by polling a shared string dictionary, ScenarioPlayer.global_vars, that
 * scenario scripts also read and write. Awake looks up the scene objects, seeds [ura] from
 * PlayerPrefs and clears [tap]. Start waits 0.65 s and then shows the characters unlocked so far.
 * Each Update, unless a UI view or button touch is active, publishes the fade time and ifNext,
 * applies [fade] and [endload], and reacts to [next] and back taps. Those two start coroutines
 * that remove the running scenario, fade out and reload level 1. UpdateUIMode runs in both Update
 * and LateUpdate to show or hide the UI container and to lock widgets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class Start123Beldero : MonoBehaviour {
    #region Variables
    /// <summary>
    /// Alpha values given to the figure and the character of entries beyond the unlocked count.
    /// Unlocked entries use 1.
    /// </summary>
    public float alphaFigure = 0.5f;
    public float alphaPers = 0.65f;
    /// <summary>
    /// Upper bound that UpdateUIMode compares ifNext against when deciding whether the UI container
    /// may come back.
    /// </summary>
    private const int countNumbers = 4;
    private int Counter;
    private int ura = -1;
    private int NumPersDraw;
    private GameObject ScenROOT;
    private GameObject SCENARIO_UP;
    private ScenarioPlayer _player_Up;
    private GameObject SCENARIO_START;
    private ScenarioPlayer _player_Start;
    private GameObject Buttons;
    private bool StartAnim;
    private float MyTime;
    private bool endoftap = true;
    private float TimeToStartScene;
    private RaycastHit[] hits;

    /// <summary>
    /// Keys into ScenarioPlayer.global_vars. Values are stored as strings and read back with
    /// Convert.ToInt32.
    /// </summary>
    const string VarStartTap = "[st_tap]";
    const string IfAnim = "[anim]";
    const string VarNext = "[next]";
    const string VarFade = "[fade]";
    const string VarTimeFade = "[t_fade]";
    const string VarIfNext = "[ifnext]";
    const string VarUra = "[ura]";
    const string VarTap = "[tap]";

    const string VarLoadTex = "[endload]";
    const string VarNumPersDraw = "[endpers]";

    public GameObject infoButton = null;
    public GhostObject[] tapObjects;
    public GameObject[] Scenars;
    public static bool TapBack;
    public GameObject uiButtons;
    public GameObject uiContainer;
    public GameObject TranspObj;

    /// <summary>
    /// Static, so the value set just before a level load is still present for the next instance,
    /// which publishes it as [ifnext].
    /// </summary>
    static int ifNext;
    /// <summary>
    /// Stays at -1 until the first read of [endpers]. Any later change of that var triggers a
    /// visibility refresh.
    /// </summary>
    int _numPersVisibility = -1;
    int i = -1;
    int NumSceneToStart = -1;

    private AppState _appState;
    /// <summary>
    /// Holds 0 while waiting for [endload] to become 1, and -1 once that has been handled, which
    /// stops the polling.
    /// </summary>
    private int _endLoad = 0;
    #endregion Variables

    #region Methods

    /// <summary>
    /// Missing keys read as 0. Reading [endpers] has a side effect: if the value differs from
    /// _numPersVisibility, it is stored and the characters' transparency is refreshed. Any caller
    /// reading that key therefore keeps the display in step.
    /// </summary>
    int GetValue(string NameVar)
    {
        if (!ScenarioPlayer.global_vars.ContainsKey(NameVar))
            return 0;
        else
        {
            int value = System.Convert.ToInt32(ScenarioPlayer.global_vars[NameVar]);
            if (NameVar == VarNumPersDraw && _numPersVisibility != value)
            {
                _numPersVisibility = value;
                UpdatePersVisible(true);
            }
            return value;
        }
    }

    void SetValue(string NameVar, int VarValue)
    {
        ScenarioPlayer.global_vars[NameVar] = System.Convert.ToString(VarValue);
    }
   
    /// <summary>
    /// Unlike the int overload, this logs in debug builds when the key is absent, but it writes the
    /// value either way.
    /// </summary>
    void SetValue(string NameVar, float VarValue)
    {
        if (!ScenarioPlayer.global_vars.ContainsKey(NameVar))
        {
            if (Debug.isDebugBuild)
                Debug.LogError(NameVar + "is not found");
        }
        ScenarioPlayer.global_vars[NameVar] = System.Convert.ToString(VarValue);
    }

    void SetValue(string NameVar, string VarValue)
    {
        if (!ScenarioPlayer.global_vars.ContainsKey(NameVar))
        {
            if (Debug.isDebugBuild)
                Debug.LogError(NameVar + "is not found");
        }
        ScenarioPlayer.global_vars[NameVar] = System.Convert.ToString(VarValue);
    }


    IEnumerator NextScenario()
    {
        Counter++;
        int SceneNum = -1;

        // SceneNum is still -1 at this point, so this first pass always sets ifNext to 0. It is
        // recomputed after the search below.
        if (SceneNum < 4)
        {
            ifNext = SceneNum + 1;
        }
        else ifNext = 0;

        GameObject OldScenar = null;
        // Finds which Scenars prefab is running under ScenROOT by comparing names. The last match
        // wins, and that object is destroyed before the fade.
        foreach (Transform Old in ScenROOT.transform)
            for (int i = 0; i < Scenars.Length; i++)
            {
                if (Old.name == Scenars[i].name)
                {
                    SceneNum = i;
                    OldScenar = Old.gameObject;
                }
            }
        UnityEngine.Object.Destroy(OldScenar);

        // Setting dir starts the screen fade, and waiting FD seconds lets it finish before the
        // level reloads.
        ScreenFader.dir = 60;
        yield return new WaitForSeconds(ScreenFader.FD);

        SetValue(VarNext, 0);
        // ifNext becomes the next scenario index and wraps to 0 after index 4. A match at index 2
        // gives 3, and a match at index 4 gives 0.
        if (SceneNum < 4)
            ifNext = SceneNum + 1;
        else ifNext = 0;

        Application.LoadLevel(1);
        yield break;
    }

    /// <summary>
    /// Back-tap path. It works like NextScenario but waits 0.5 s first, clears TapBack and reloads
    /// with ifNext at 0.
    /// </summary>
    IEnumerator StartStSc()
    {
        ifNext = 0;
        yield return new WaitForSeconds(0.5f);

        int SceneNum = -1;
        GameObject OldScenar = null;
        foreach (Transform Old in ScenROOT.transform)
            for (int i = 0; i < Scenars.Length; i++)
            {
                if (Old.name == Scenars[i].name)
                {
                    SceneNum = i;
                    OldScenar = Old.gameObject;
                }
            }
        UnityEngine.Object.Destroy(OldScenar);
        TapBack = false;
        ScreenFader.dir = 60;
        yield return new WaitForSeconds(ScreenFader.FD);
        ifNext = 0;
        Application.LoadLevel(1);

        yield break;
    }

    bool ifTap(GameObject Obj)
    {
        foreach (RaycastHit rhit in hits)
            if (rhit.collider.gameObject == Obj)
                return true;

        return false;
    }

    void UpdatePersVisible(bool isGhost)
    {
        int personsCount = tapObjects.Length;
        // When isGhost is false, every entry becomes fully opaque regardless of the unlocked
        // count.
        if (!isGhost)
        {
            for (int i = 0; i < personsCount; i++)
            {
                SetTransparent(tapObjects[i].pers, 1f);
                SetTransparent(tapObjects[i].figure, 1f);
            }
            return;
        }

        // Characters up to _numPersVisibility are fully opaque. If it reaches the last index,
        // every character is.
        int visibleIndex = _numPersVisibility < personsCount - 1 ? _numPersVisibility + 1 : personsCount;
        for (int i = 0; i < visibleIndex; i++)
        {
            SetTransparent(tapObjects[i].pers, 1f);
            SetTransparent(tapObjects[i].figure, 1f);
        }

        // The cap only moves where the translucent pass starts. With 10 entries and
        // _numPersVisibility at 5, the first loop makes entries 0 to 5 opaque, and the pass below
        // then turns entries 4 to 9 translucent.
        int numMaxAfter = 4;
        if (visibleIndex > numMaxAfter)
            visibleIndex = numMaxAfter;

        // Skipped when every entry is unlocked, so nothing is dimmed.
        if (_numPersVisibility < personsCount - 1)
        {
            for (int i = visibleIndex; i < personsCount; i++)
            {
                SetTransparent(tapObjects[i].pers, alphaPers);
                SetTransparent(tapObjects[i].figure, alphaFigure);
            }
        }
    }

    void SetTransparent(GameObject target, float alpha)
    {
        if (target == null)
        {
            return;
        }
        // Renderer.material gives each renderer its own material instance, so the alpha change
        // leaves the shared asset untouched. Materials without a _Color property are skipped.
        Renderer[] renderers = target.GetComponentsInChildren<Renderer>();

        if (renderers != null)
            foreach (var r in renderers)
            {
                if (r.material != null && r.material.HasProperty("_Color"))
                {
                    Color c = r.material.color;
                    c.a = alpha;
                    r.material.color = c;
                }
            }
    }

    #endregion Methods

    #region Callbacks

    /// <summary>
    /// One unlockable entry: a character and its figure, faded together. It is Serializable so
    /// tapObjects can be filled in the Inspector.
    /// </summary>
    [Serializable]
    public class GhostObject
    {
        public GameObject pers;
        public GameObject figure;
    }

    #region Awake and Start Methods

    void Awake()
    {
        // Resets the shared app state so no UI view mode or widget lock carries over into this
        // scene. It also clears any button touches still counted.
        _appState = GlobalSingletonBehaviour<AppState>.instance;
        _appState.uiViewMode = CyreDorUIViewMode.none;
        _appState.lockWidgets = false;
        ButtonWidget.ResetTouchInProcess();
        if (uiButtons == null)
            uiButtons = GameObject.Find("UIButtons");
        if (uiContainer == null)
            uiContainer = GameObject.Find("UIContainer");

        Buttons = GameObject.Find("AnimDrawGUI_New");
        ScenROOT = GameObject.Find("ScenROOT");

        SCENARIO_UP = GameObject.Find("SCENARIO_UP");
        _player_Up = SCENARIO_UP.GetComponent<ScenarioPlayer>();
        SCENARIO_START = GameObject.Find("SCENARIO_START");
        _player_Start = SCENARIO_UP.GetComponent<ScenarioPlayer>();

        // ura starts at -1, so this block runs for each new instance. The stored value, or 0 if
        // unset, is pushed into [ura].
        if (ura == -1)
        {
            ura = PlayerPrefs.GetInt("MyVarPref");
            SetValue(VarUra, ura);
        }

        // Clears the tap flag so UpdateUIMode does not start out locked because of a leftover
        // value.
        SetValue(VarTap, 0);
        _endLoad = 0;
    }

    void Start()
    {
        Input.multiTouchEnabled = true;
        Application.targetFrameRate = 60;

        // Задежка для отображения раскрасок с перданимацией
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(0.65f, () => {
                _numPersVisibility = GetValue(VarNumPersDraw);

                UpdatePersVisible(true);

                Input.multiTouchEnabled = true;
            }));
    }

    #endregion Awake and Start Methods

    #region Update and LateUpdate Methods
    void Update()
    {
	    // While a UI view is open or a button is being touched, the scenario object is
	    // deactivated. On the first free frame it is reactivated and the frame ends, so var
	    // processing resumes on the next frame.
	    if (LockSceneFromUI()) {
	        SCENARIO_UP.SetActive(false);
	        return;
	    }
	    else if (!SCENARIO_UP.activeSelf) {
	        SCENARIO_UP.SetActive(true);
	        return;
	    }

        // Publishes the fade duration and ifNext every frame so the scenarios can read them.
        SetValue(VarTimeFade, ScreenFader.FD);
        SetValue(VarIfNext, ifNext);

        // Saves [ura] to PlayerPrefs whenever a scenario changes it, so Awake can restore it after
        // a reload.
        if (ura != GetValue(VarUra))
        {
            ura = GetValue(VarUra);
            PlayerPrefs.SetInt("MyVarPref", ura);
        }

        if (GetValue(VarNext) == 1)
        {
            // The flag is cleared before the coroutine starts, so it starts once rather than every
            // frame while the flag is 1.
            SetValue(VarNext, 0);
            StartCoroutine(NextScenario());
        }

        if (TapBack)
        {
            // endoftap is cleared here and never set back in this class, so the back-tap coroutine
            // starts at most once per instance.
            if (endoftap)
            {
                endoftap = false;
                StartCoroutine(StartStSc());
            }
        }

        // A non-zero [fade] is handed to ScreenFader.dir once and then cleared.
        if (GetValue(VarFade) != 0)
        {
            ScreenFader.dir = GetValue(VarFade);
            SetValue(VarFade, 0);
        }
        MyTime += Time.deltaTime;

        NumPersDraw = GetValue(VarNumPersDraw);
        UpdateUIMode();

        // Polls until [endload] reaches 1, then applies the unlocked count once and clears the
        // var.
        if(_endLoad != -1)
        {
            _endLoad = GetValue(VarLoadTex);
            if (_endLoad == 1 )
            {
                _endLoad = -1;
                _numPersVisibility = GetValue(VarNumPersDraw);
                UpdatePersVisible(true);
                SetValue(VarLoadTex, 0);
            }
        }
    }

    void LateUpdate()
    {
        UpdateUIMode();
    }

    void UpdateUIMode()
    {
        // A running scenario under ScenROOT, or [tap] equal to 1, locks widgets and hides the UI
        // container. The container is hidden immediately when ifNext is positive and after a
        // one-second delay otherwise.
        int show_tap = GetValue(VarTap);
        if(ScenROOT.transform.childCount > 0 
        || show_tap == 1)
        {
            _appState.lockWidgets = true;

            if(ifNext > 0 || ifNext > countNumbers)
                uiContainer.SetActive(false);
	        else
				StartCoroutine(MgCoroutineHelper.WaitThenCallback(1f, () => {
	                uiContainer.SetActive(false);
	            }));

            _appState.uiViewMode = CyreDorUIViewMode.none;
        }
        else if(SCENARIO_UP.transform.childCount > 0)
        {
            // With content only under SCENARIO_UP, the UI comes back and widgets unlock when
            // ifNext is 0 or less, or above countNumbers.
            if (ifNext < 1 || ifNext > countNumbers)
            {
                uiContainer.SetActive(true);
                _appState.lockWidgets = false;
            }
        }
    }

    /// <summary>
    /// True while a UI view is shown or any ButtonWidget touch is in progress.
    /// </summary>
    bool LockSceneFromUI() {
        return _appState.isShowUIView || ButtonWidget.countTouchInProcess > 0;
    }

    #endregion Update and LateUpdate Methods

    void ResetSceneStart()
    {
        NumSceneToStart = -1;
        MyTime = 0;
        TimeToStartScene = 0;
        i = -1;
    }
    #endregion Callbacks
}
