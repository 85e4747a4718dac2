/*
 * Shows the end-of-level result panel. On EnterToResult it decides win or fail from MapManager's
 * EndGameNPCLength, shows the gold earned and, on odd result counts, offers a role through a
 * reward video. The continue and ad buttons write gold and level to DataManager and raise
 * StartGame, whose handler here hides the panel again. GameManager.LevelNumber, incremented on
 * each entry, drives both the reward offer on odd counts and the full-screen ad on even counts. A
 * banner countdown runs in Update while the panel is active.
 */
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;

public class UIResult : MonoBehaviour
{
    /// <summary>
    /// Set in Start; GetMe returns null before that.
    /// </summary>
    private static UIResult _instance;
    public static UIResult GetMe()
    {
        return _instance;
    }
    private GComponent resultUI;
    private Controller c_state;

    private GButton btn_winad;

    private GButton btn_win;

    private GTextField winText;

    private GButton btn_failad;
    private GButton btn_fail;
    private GTextField failText;
    private GGroup n42;
    private GGroup n54;

    private GGroup RewardSkin;
    private GImage RewardfBox;
    private GLoader load_icon;
    private GButton RewardBtn;
    private GButton RewardClose;

    /// <summary>
    /// Gold and level for the current result, filled by SetUserGold and written to DataManager when
    /// the player continues.
    /// </summary>
    private int getgold;
    private int level;

    float BannerAdDelay = 15;
    private float BannerAdTiming;
    private bool IsShowBannerAd;

    /// <summary>
    /// Role picked by ShowRewardBox; RewardBtnCallBackFun grants this same role after the video.
    /// </summary>
    private RoleCFG RewardRoleCFG;

    void Start()
    {
        _instance = this;
        GRoot.inst.SetContentScaleFactor(720, 1280, UIContentScaler.ScreenMatchMode.MatchWidthOrHeight);
        InitFairyGUI();
        // Hides the panel at once, so it stays hidden until the first EnterToResult.
        StartGameFun();
        InitEvent();
    }

    private void InitEvent()
    {
        EventManager.GameOn(EventType.StartGame, StartGameFun);
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_EnterToResult, UserInfoEvent_EnterToResultFun);
    }
    private void OnDestroy()
    {
        EventManager.GameOff(EventType.StartGame, StartGameFun);
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_EnterToResult, UserInfoEvent_EnterToResultFun);
    }
    private void StartGameFun(object obj = null)
    {
        gameObject.SetActive(false);
    }
    private void InitFairyGUI()
    {
        resultUI = gameObject.GetComponent<UIPanel>().ui;
        c_state = resultUI.GetController("c_state");

        btn_winad = resultUI.GetChild("btn_winad").asButton;
        btn_win = resultUI.GetChild("btn_win").asButton;
        winText = resultUI.GetChild("winText").asTextField;

        btn_failad = resultUI.GetChild("btn_failad").asButton;
        btn_fail = resultUI.GetChild("btn_fail").asButton;
        failText = resultUI.GetChild("failText").asTextField;
        n42 = resultUI.GetChild("n42").asGroup;
        n54 = resultUI.GetChild("n54").asGroup;




        RewardSkin = resultUI.GetChild("RewardSkin").asGroup;
        RewardBtn = resultUI.GetChild("RewardBtn").asButton;
        RewardClose = resultUI.GetChild("RewardClose").asButton;
        load_icon = resultUI.GetChild("load_icon").asLoader;
        RewardfBox = resultUI.GetChild("RewardfBox").asImage;
        RewardSkin.visible = false;
        Debug.Log(btn_winad.y);
        Debug.Log(btn_win.y);
        Debug.Log(winText.y);
        Debug.Log(btn_win.y);
        // For these three exact screen sizes, re-stacks each button pair. The plain button takes
        // the ad button's old y, the ad button moves up by both heights, and the group sits right
        // above it. Example: btn_winad.y 900, btn_win height 100, btn_winad height 80 gives
        // btn_win.y 900, btn_winad.y 720, and n42.y 720 minus its height.
        if ((Screen.width == 1668 && Screen.height == 2224) || (Screen.width == 2048 && Screen.height == 2732) || (Screen.width == 1536 && Screen.height == 2048))
        {
            float y = btn_winad.y;
            btn_win.y = y;
            btn_winad.y = y - btn_win.height - btn_winad.height;
            n42.y = btn_winad.y - n42.height;

            float yl = btn_failad.y;
            btn_fail.y = yl;
            btn_failad.y = yl - btn_fail.height - btn_failad.height;
            n54.y = btn_failad.y - n54.height;

            Debug.Log("asdasdas");
        }
        // The banner stays off until a result is entered.
        IsShowBannerAd = false;
    }
    /// <summary>
    /// Increments LevelNumber before ShowRewardBox, so the offer uses the new count: the first
    /// entry (0 to 1) shows the reward box, the second (to 2) does not. A level counts as won when
    /// EndGameNPCLength is 0.
    /// </summary>
    public void UserInfoEvent_EnterToResultFun(object obj = null)
    {
        gameObject.SetActive(true);
        GameManager.getMe().LevelNumber++;
        ShowRewardBox();
        BannerAdTiming = 0;
        IsShowBannerAd = true;
        bool bo = MapManager.getMe().EndGameNPCLength == 0;
        SetC_state(bo);
        SetUserGold(bo);
        InitButtonFun();

    }

    private void ShowBannerFun()
    {
        if (!IsShowBannerAd)
        {
            return;
        }
        if (BannerAdTiming > 0)
        {
            BannerAdTiming -= Time.deltaTime;
        }
        else
        {
            BannerAdTiming = BannerAdDelay;
            UnityToAndroid.GetMe().ShowBannerAd();
        }
    }
    void Update()
    {
        ShowBannerFun();
    }
    private void SetC_state(bool isWin)
    {
        if (isWin)
        {
            c_state.selectedIndex = 0;
        }
        else
        {
            c_state.selectedIndex = 1;
        }
    }

    /// <summary>
    /// A win pays the level config's winGold and sets level to 1. A fail reads failGold as two
    /// numbers split by '|' and sets level to 0. Unity's int Random.Range excludes the upper bound,
    /// so "10|20" yields 10 to 19.
    /// </summary>
    private void SetUserGold(bool isWin)
    {
        RoleVO roleinfo = MapManager.Instance.MainRoleInfo;
        getgold = 0;
        if (isWin)
        {
            level = 1;
            getgold = roleinfo.levelcfg.winGold;
            winText.text = getgold.ToString();
            btn_winad.visible = true;
        }
        else
        {
            level = 0;
            string[] failGoldSz = roleinfo.levelcfg.failGold.Split('|');
            getgold = UnityEngine.Random.Range(int.Parse(failGoldSz[0]), int.Parse(failGoldSz[1]));
            failText.text = getgold.ToString();
            btn_failad.visible = true;
        }
    }

    private void InitButtonFun()
    {
        btn_winad.onClick.Add(winAdButtonFun);
        btn_win.onClick.Add(winNextButtonFun);

        btn_failad.onClick.Add(failAdButtonFun);
        btn_fail.onClick.Add(winNextButtonFun);
        RewardBtn.onClick.Add(RewardBtnFun);
        RewardClose.onClick.Add(RewardCloseFun);
    }

    private void winAdButtonFun()
    {
        SoundManager.getMe().PlayButton();
        UnityToAndroid.GetMe().showRewardVideoAd(WinAdCallBack);
    }

    /// <summary>
    /// Shared by btn_win and btn_fail. It stops the banner, may show a full-screen ad, stores
    /// getgold and level in DataManager, then raises StartGame, which hides this panel and brings
    /// back the main screen.
    /// </summary>
    private void winNextButtonFun()
    {
        IsShowBannerAd = false;
        JudgeIsShowFullScreen();
        SoundManager.getMe().PlayButton();
        DataManager.getMe().UserGold = getgold;
        DataManager.getMe().UserLevel = level;
        EventManager.GameRun(EventType.StartGame);
    }
    /// <summary>
    /// True on even, nonzero LevelNumber, i.e. the second, fourth and later results. Because
    /// ShowRewardBox fires on odd counts, a result gets either the reward offer or, on continue,
    /// this full-screen ad.
    /// </summary>
    private void JudgeIsShowFullScreen()
    {
        if (GameManager.getMe().LevelNumber%2==0&&GameManager.getMe().LevelNumber!=0)
        {
            UnityToAndroid.GetMe().showFullScreenAd();
        }
    }
    private void winMoveGameButtonFun()
    {
        SoundManager.getMe().PlayButton();
        UIWordTip.Instance.SetShowText("暂未开放");
    }
    private void winNormalButtonFun()
    {
        SoundManager.getMe().PlayButton();
        UIWordTip.Instance.SetShowText("暂未开放");
    }
    private void ResultTickButtonFun()
    {
        SoundManager.getMe().PlayButton();
        UIWordTip.Instance.SetShowText("暂未开放");
    }

    private void failAdButtonFun()
    {
        SoundManager.getMe().PlayButton();
        UnityToAndroid.GetMe().showRewardVideoAd(FailAdCallBack);
    }
    /// <summary>
    /// Reward-video result from UnityToAndroid. On success it stores three times getgold (50
    /// becomes 150) and hides the ad button so it cannot be used again on this result.
    /// </summary>
    public void WinAdCallBack(bool bo)
    {
        if (bo)
        {
            int gold3 = getgold * 3;
            DataManager.getMe().UserGold = gold3;
            winText.text = gold3.ToString();
            UIWordTip.Instance.SetShowText("获取" + gold3 + "金币");
            btn_winad.visible = false;
        }
        else
        {
            UIWordTip.Instance.SetShowText("视频出问题了，稍后再试！");
        }
    }
    /// <summary>
    /// On success it sets GameController's IsAddSpeed, stores gold and level, and raises StartGame,
    /// the same continuation as winNextButtonFun but without the full-screen check.
    /// </summary>
    public void FailAdCallBack(bool bo)
    {
        if (bo)
        {
            GameController.GetMe().IsAddSpeed = true;
            DataManager.getMe().UserGold = getgold;
            DataManager.getMe().UserLevel = level;
            EventManager.GameRun(EventType.StartGame);
        }
        else
        {
            UIWordTip.Instance.SetShowText("视频出问题了，稍后再试！");
        }
    }

    /// <summary>
    /// On odd, positive LevelNumber it picks a role, shows the gift box and claim button with the
    /// icon hidden, and makes RewardSkin visible; the return value mirrors that visibility.
    /// </summary>
    private bool ShowRewardBox()
    {
        
        if (GameManager.getMe().LevelNumber > 0 && GameManager.getMe().LevelNumber % 2 == 1)
        {
            RewardRoleCFG = GetNoHaveRoleCFG();
            ShowLoadSkin(false);
            load_icon.icon = UIPackage.GetItemURL("main", "roleicon" + RewardRoleCFG.icon);
            RewardSkin.visible = true;
        }
        else
        {
            RewardSkin.visible = false;
        }
        return RewardSkin.visible;

    }
    /// <summary>
    /// true shows the role icon and hides the box and claim button; false does the reverse.
    /// </summary>
    private void ShowLoadSkin(bool bo)
    {
        load_icon.visible = bo;
        RewardfBox.visible = !bo;
        RewardBtn.visible = !bo;
    }
    private void RewardBtnFun()
    {
        UnityToAndroid.GetMe().showRewardVideoAd(RewardBtnCallBackFun);
    }
    /// <summary>
    /// A completed video reveals the icon and records the role as owned through SetUserHasRole.
    /// </summary>
    private void RewardBtnCallBackFun(bool bo)
    {
        if (bo)
        {
            ShowLoadSkin(true);
            load_icon.icon = UIPackage.GetItemURL("main", "roleicon" + RewardRoleCFG.icon);
            DataManager.getMe().SetUserHasRole(RewardRoleCFG.id);
        }
        else
        {
            UIWordTip.Instance.SetShowText("视频出问题了，稍后再试！");
        }
    }
    /// <summary>
    /// Closing the offer zeroes the banner countdown so a banner is requested next frame.
    /// </summary>
    private void RewardCloseFun()
    {
        RewardSkin.visible = false;
        BannerAdTiming = 0;
        IsShowBannerAd = true;
    }
    /// <summary>
    /// Walks ids 1 to dict.Count, so it relies on RoleCFG.dict being keyed 1..Count. It picks at
    /// random among roles for which GetUserHasRole returns null; with four roles and 1 and 3 owned,
    /// it picks 2 or 4. If all are owned, it picks any role.
    /// </summary>
    private RoleCFG GetNoHaveRoleCFG()
    {

        List<RoleCFG> roleCFGs = new List<RoleCFG>();

        for (int i = 0; i < RoleCFG.dict.Count; i++)
        {
            int id = i + 1;
            RoleCFG roleCFG = RoleCFG.dict[id];
            if( DataManager.getMe().GetUserHasRole(roleCFG.id) == null)
            {
                roleCFGs.Add(roleCFG);
            }
        }
        if (roleCFGs.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, roleCFGs.Count);
            return roleCFGs[index];
        }
        else
        {
            int index = UnityEngine.Random.Range(0, RoleCFG.dict.Count);
            return RoleCFG.dict[index + 1];
        }

    }
}
