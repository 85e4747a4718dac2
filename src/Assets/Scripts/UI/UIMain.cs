/*
 * Runs the main FairyGUI screen. It binds named children of the panel, shows the gold count,
 * handles the start and side buttons, and hides or shows itself when the result, skin and ShiYong
 * screens raise events. Pressing load_start either starts a level directly or, from UserLevel 3
 * up, hands off to the ShiYong screen, whose ShiYongToMain event comes back here and starts the
 * level after 0.3 s. While the object is active, Update ticks two countdowns that call
 * UnityToAndroid for a full-screen ad and a banner ad. Start must run first, because it looks up
 * the widgets that every handler uses.
 */
using FairyGUI;
using UnityEngine;

public class UIMain : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so GetMe returns null until this component's Start has run.
    /// </summary>
    private static UIMain _instance;
    public static UIMain GetMe()
    {
        return _instance;
    }
    private GComponent mainUI;
    private Controller c_state;

    private GLoader load_start;

    private GTextField txt_lv;
    private GProgressBar pro_dis;
    private GTextField txt_mingci;
    private GTextField txt_gold;

    private GButton btn_skin;
    private GButton btn_more;
    private GButton btn_choujiang;

    private GGroup n34;
    private GButton tuichuBtn;

    /// <summary>
    /// Seconds between full-screen ads. FullScreenAdTiming counts down from this value, and
    /// IsShowFullScreenAd gates the countdown. Any main-screen button clears the flag, and only the
    /// StartGame handler or InitFairyGUI sets it again.
    /// </summary>
    float FullScreenAdDelay = 60;
    private float FullScreenAdTiming;
    private bool IsShowFullScreenAd;

    /// <summary>
    /// Banner interval in seconds. BannerAdTiming starts at 0, so a banner is requested on the
    /// first active frame and then about every 15 s.
    /// </summary>
    float BannerAdDelay = 15f;
    private float BannerAdTiming;
    private bool IsShowBannerAd;

    void Start()
    {
        _instance = this;
        // Sets the FairyGUI design resolution to 720x1280, scaled to match width or height.
        GRoot.inst.SetContentScaleFactor(720, 1280, UIContentScaler.ScreenMatchMode.MatchWidthOrHeight);
        InitFairyGUI();
        
        // Registered after InitFairyGUI, so load_start and c_state already exist when StartGame
        // arrives.
        EventManager.GameOn(EventType.StartGame, StartGameFun);
    }

    /// <summary>
    /// Handler for the StartGame event. It brings back the main screen with the start button
    /// visible and restarts both ad countdowns, the full-screen one at its full 60 s. Unlike the
    /// parameterless overload below, it does not start a level.
    /// </summary>
    private void StartGameFun(object obj = null)
    {
        gameObject.SetActive(true);
        SetC_state();
        SetUserData();
        load_start.visible = true;
        FullScreenAdTiming = FullScreenAdDelay;
        IsShowFullScreenAd = true;
        IsShowBannerAd = true;
        BannerAdTiming =0;
    }

    /// <summary>
    /// Looks children up by name, so each name here must match a child in the panel's FairyGUI
    /// component.
    /// </summary>
    private void InitFairyGUI()
    {
        Debug.Log("初始化UIMain");
        mainUI = gameObject.GetComponent<UIPanel>().ui;
        c_state = mainUI.GetController("c_state");

        load_start = mainUI.GetChild("load_start").asLoader;

        btn_choujiang = mainUI.GetChild("btn_choujiang").asButton;
        btn_more = mainUI.GetChild("btn_more").asButton;
        btn_skin = mainUI.GetChild("btn_skin").asButton;

        tuichuBtn = mainUI.GetChild("tuichuBtn").asButton;

        txt_gold = mainUI.GetChild("txt_gold").asTextField;
        txt_mingci = mainUI.GetChild("txt_mingci").asTextField;
        txt_lv = mainUI.GetChild("txt_lv").asTextField;

        pro_dis = mainUI.GetChild("pro_dis").asProgress;

        n34 = mainUI.GetChild("n34").asGroup;
        // n34, btn_choujiang and btn_more start hidden, but InitButtonFun still attaches click
        // handlers to the two buttons.
        n34.visible = false;

        btn_choujiang.visible = false;
        btn_more.visible = false;

        SetUserData();
        SetC_state();
        InitEvent();
        InitButtonFun();
        FullScreenAdTiming = FullScreenAdDelay;
        IsShowFullScreenAd = true;
        IsShowBannerAd = true;
        BannerAdTiming = 0;
    }
    /// <summary>
    /// Subtracts the frame time each call; once the timer is no longer above 0, it resets to
    /// FullScreenAdDelay and requests an ad. At 60 s and about 60 fps, that is roughly 3600 frames
    /// between ads while the flag stays set.
    /// </summary>
    private void ShowFullScreenFun()
    {
        if (!IsShowFullScreenAd)
        {
            return;
        }
        if (FullScreenAdTiming > 0)
        {
            FullScreenAdTiming -= Time.deltaTime;
        }
        else
        {
            FullScreenAdTiming = FullScreenAdDelay;
            UnityToAndroid.GetMe().showFullScreenAd();
        }
    }
    private void ShowBannerFun()
    {
        if (!IsShowBannerAd)
        {
            return;
        }
        if (BannerAdTiming > 0 && IsShowBannerAd)
        {
            BannerAdTiming -= Time.deltaTime;
        }
        else
        {
            BannerAdTiming = BannerAdDelay;
            UnityToAndroid.GetMe().ShowBannerAd();
        }
    }
    /// <summary>
    /// Unity calls Update only while the object is active, so hiding the main screen also pauses
    /// both countdowns.
    /// </summary>
    void Update()
    {
        ShowFullScreenFun();
        ShowBannerFun();
    }

    /// <summary>
    /// Each subscription here has a matching GameUserInfoOff in OnDestroy; a new one needs the
    /// same.
    /// </summary>
    private void InitEvent()
    {
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_updateUserData, SetUserData);
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_MainToSkin, UserInfoEvent_MainToSkinFun);
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_SkinToMain, UserInfoEvent_SkinToMainFun);
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_EnterToResult, UserInfoEvent_EnterToResultFun);

        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_ShiYongToMain, UserInfoEvent_ShiYongToMainFun);
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_ShiYongToUIShow, UserInfoEvent_ShiYongToUIShowFun);
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_ShiYongToUINoShow, UserInfoEvent_ShiYongToUINoShowFun);
    }










    /// <summary>
    /// Puts c_state on page 1 at every UserLevel and hands the progress bar and the mingci text
    /// field to MapManager.
    /// </summary>
    private void SetC_state()
    {
        if (DataManager.getMe().UserLevel <= 2)
        {
            c_state.selectedIndex = 1;
        }
        else
        {
            c_state.selectedIndex = 1;
        }
        MapManager.getMe().MainUIBar = pro_dis;
        MapManager.getMe().MainUITxtMingCi = txt_mingci;
    }
    /// <summary>
    /// Also the updateUserData handler, hence the unused object parameter.
    /// </summary>
    private void SetUserData(object obj = null)
    {
        txt_gold.text = DataManager.getMe().UserGold.ToString();
    }

    private void InitButtonFun()
    {
        btn_choujiang.onClick.Add(btn_choujiangFun);
        btn_more.onClick.Add(btn_moreFun);
        btn_skin.onClick.Add(btn_skinFun);
        load_start.onClick.Add(load_startFun);
        tuichuBtn.onClick.Add(tuichuBtnFun);
    }
    private void tuichuBtnFun()
    {
        UnityToAndroid.GetMe().UnityOutGameFun();
    }
    /// <summary>
    /// UserLevel 3 or above goes through the ShiYong screen before play; lower levels start at
    /// once. The call at the end binds to the parameterless StartGameFun, because C# prefers the
    /// overload that needs no default argument.
    /// </summary>
    private void load_startFun()
    {
        IsShowFullScreenAd = false;
        SoundManager.getMe().PlayButton();
        load_start.visible = false;
        if(DataManager.Instance.UserLevel >= 3)
        {
            EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_MainToShiYong);
        }
        else
        {
            StartGameFun();
        }
    }
    /// <summary>
    /// Starts the actual level. It zeroes the banner countdown so a banner is requested next frame,
    /// switches c_state to page 2, shows the level number and calls MapManager.StartGame. It is
    /// reached from load_startFun and, after the ShiYong screen, from ShiYongToMainIEFun.
    /// </summary>
    private void StartGameFun()
    {
        BannerAdTiming = 0;
        c_state.selectedIndex = 2;
        txt_lv.text = DataManager.getMe().UserLevel.ToString();
        MapManager.getMe().StartGame();
        SoundManager.getMe().PlayBG();
    }
    private void btn_tiaozhanFun()
    {
        IsShowFullScreenAd = false;
        UIWordTip.Instance.SetShowText("暂未开放");
    }
    private void btn_choujiangFun()
    {
        IsShowFullScreenAd = false;
        SoundManager.getMe().PlayButton();
        UIWordTip.Instance.SetShowText("暂未开放");
    }
    private void btn_tuijianFun()
    {
        IsShowFullScreenAd = false;
        UIWordTip.Instance.SetShowText("暂未开放");
    }
    private void btn_moreFun()
    {
        IsShowFullScreenAd = false;
        SoundManager.getMe().PlayButton();
        UIWordTip.Instance.SetShowText("暂未开放");
    }
    /// <summary>
    /// Raises MainToSkin; this component's own subscribed handler then hides the main screen.
    /// </summary>
    private void btn_skinFun()
    {
        IsShowFullScreenAd = false;
        SoundManager.getMe().PlayButton();
        EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_MainToSkin);
    }


    private void UserInfoEvent_MainToSkinFun(object obj = null)
    {
        gameObject.SetActive(false);
    }

    private void UserInfoEvent_EnterToResultFun(object obj = null)
    {
        IsShowBannerAd = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Restarts both countdowns on return from the skin screen, while IsShowFullScreenAd stays
    /// false as btn_skinFun left it.
    /// </summary>
    private void UserInfoEvent_SkinToMainFun(object obj = null)
    {
        FullScreenAdTiming = FullScreenAdDelay;
        BannerAdTiming = 0;
        gameObject.SetActive(true);
    }

    private void UserInfoEvent_ShiYongToMainFun(object obj = null)
    {
        StartCoroutine(ShiYongToMainIEFun());
    }
    /// <summary>
    /// The wait runs as a coroutine on this component, which Unity refuses on an inactive object.
    /// UIShiYong raises ShiYongToUINoShow before ShiYongToMain so this screen is active again
    /// first.
    /// </summary>
    private System.Collections.IEnumerator ShiYongToMainIEFun()
    {
        yield return new WaitForSeconds(0.3f);
        StartGameFun();
    }

    public void CloseUIMain()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes every subscription made in InitEvent and Start, passing the same method groups so
    /// the delegates match.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_updateUserData, SetUserData);
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_MainToSkin, UserInfoEvent_MainToSkinFun);
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_SkinToMain, UserInfoEvent_SkinToMainFun);
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_EnterToResult, UserInfoEvent_EnterToResultFun);
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_ShiYongToMain, UserInfoEvent_ShiYongToMainFun);
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_ShiYongToUIShow, UserInfoEvent_ShiYongToUIShowFun);
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_ShiYongToUINoShow, UserInfoEvent_ShiYongToUINoShowFun);
        EventManager.GameOff(EventType.StartGame, StartGameFun);
    }


    /// <summary>
    /// ShiYongToUIShow and ShiYongToUINoShow hide and show the main screen around the ShiYong
    /// popup.
    /// </summary>
    private void UserInfoEvent_ShiYongToUIShowFun(object obj = null)
    {
        gameObject.SetActive(false);
    }
    private void UserInfoEvent_ShiYongToUINoShowFun(object obj = null)
    {
        gameObject.SetActive(true);
        
    }
}
