/*
 * Runs the ShiYong popup shown before a level from UserLevel 3 up. On MainToShiYong it picks a
 * role the user does not own and raises ShiYongToUIShow with its name id, which hides the main
 * screen. Closing the popup, or finishing the reward video, raises ShiYongToUINoShow to bring the
 * main screen back, then ShiYongToMain, which starts the level there. It starts hidden, hides
 * again on StartGame, and runs a banner countdown only while shown.
 */
using FairyGUI;
using UnityEngine;

public class UIShiYong : MonoBehaviour
{
    private static UIShiYong _instance;
    public static UIShiYong GetMe()
    {
        return _instance;
    }
    private GComponent shiyongUI;
    private GLoader load_icon;
    private GButton btn_close;
    private GButton btn_shiyongad;

    private GImage n61;
    private GImage n59;
    private RoleCFG shiYongRoleCFG;

    float BannerAdDelay = 15;
    private float BannerAdTiming;
    private bool IsShowBannerAd;

    void Start()
    {
        _instance = this;
        GRoot.inst.SetContentScaleFactor(720, 1280, UIContentScaler.ScreenMatchMode.MatchWidthOrHeight);
        InitFairyGUI();
        InitEvent();
        // Deactivated after InitFairyGUI and InitEvent, so widgets and subscriptions are ready
        // when MainToShiYong first shows it.
        gameObject.SetActive(false);
    }
    private void InitEvent()
    {
        EventManager.GameOn(EventType.StartGame, StartGameFun);
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_MainToShiYong, UserInfoEvent_MainToShiYongFun);
    }
    private void OnDestroy()
    {
        EventManager.GameOff(EventType.StartGame, StartGameFun);
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_MainToShiYong, UserInfoEvent_MainToShiYongFun);
    }

    private void InitFairyGUI()
    {
        Debug.Log("初始化UIShiYong");
        shiyongUI = gameObject.GetComponent<UIPanel>().ui;
        btn_close = shiyongUI.GetChild("btn_close").asButton;
        btn_shiyongad = shiyongUI.GetChild("btn_shiyongad").asButton;
        load_icon = shiyongUI.GetChild("load_icon").asLoader;
        n61 = shiyongUI.GetChild("n61").asImage;
        n59 = shiyongUI.GetChild("n59").asImage;
        n61.visible = false;
        n59.visible = false;
        Debug.Log(shiyongUI.y);
        // For the same three screen sizes as the result panel, moves the whole component to y
        // -120.
        if ((Screen.width == 1668 && Screen.height == 2224) || (Screen.width == 2048 && Screen.height == 2732) || (Screen.width == 1536 && Screen.height == 2048))
        {
            shiyongUI.y = -120;

            Debug.Log("asdasdas");
        }

        btn_close.onClick.Add(btn_closeFun);
        btn_shiyongad.onClick.Add(btn_shiyongadFun);

        IsShowBannerAd = false;
    }
    private void StartGameFun(object obj = null)
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Zeroes the banner countdown so a banner is requested on the next frame.
    /// </summary>
    private void UserInfoEvent_MainToShiYongFun(object obj = null)
    {
        gameObject.SetActive(true);
        IsShowBannerAd = true;
        BannerAdTiming = 0;
        shiYongRoleCFG = GetNoHaveRoleCFG();
        EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_ShiYongToUIShow, shiYongRoleCFG.getNameId());
    }

    /// <summary>
    /// Same selection as in UIResult: ids 1 to dict.Count, a random unowned role, or any role when
    /// all are owned.
    /// </summary>
    private RoleCFG GetNoHaveRoleCFG()
    {

        System.Collections.Generic.List<RoleCFG> roleCFGs = new System.Collections.Generic.List<RoleCFG>();

        for (int i = 0; i < RoleCFG.dict.Count; i++)
        {
            int id = i + 1;
            RoleCFG roleCFG = RoleCFG.dict[id];
            if (DataManager.getMe().GetUserHasRole(roleCFG.id) == null)
            {
                roleCFGs.Add(roleCFG);
            }
        }
        if (roleCFGs.Count > 0)
        {
            int index = Random.Range(0, roleCFGs.Count);
            return roleCFGs[index];
        }
        else
        {
            int index = Random.Range(0, RoleCFG.dict.Count);
            return RoleCFG.dict[index + 1];
        }
    }
    private void btn_shiyongadFun()
    {
        UnityToAndroid.GetMe().showRewardVideoAd(ShiYongCallBack);
        SoundManager.getMe().PlayButton();
     }
    /// <summary>
    /// ShiYongToUINoShow must come before ShiYongToMain, because the main screen's handler starts a
    /// coroutine that needs that screen active.
    /// </summary>
    private void btn_closeFun()
    {
        IsShowBannerAd = false;
        EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_ShiYongToUINoShow);
        SoundManager.getMe().PlayButton();
        gameObject.SetActive(false);
        EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_ShiYongToMain);
    }
     /// <summary>
     /// Only a completed video continues, in the same order as btn_closeFun, and it passes the
     /// chosen role with ShiYongToMain. A failed video leaves the popup open.
     /// </summary>
     private void ShiYongCallBack(bool bo)
    {
        if(bo)
        {
            EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_ShiYongToUINoShow);
            UIWordTip.Instance.SetShowText("观看视频完成！");
            gameObject.SetActive(false);
            EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_ShiYongToMain, shiYongRoleCFG);
        }
        else
        {
            UIWordTip.Instance.SetShowText("视频出问题了，稍后再试！");
        }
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
}
