/*
 * Skin selection panel that lists every RoleCFG entry and lets the player use an owned skin,
 * unlock one by watching reward ads, or buy one with gold. Start lays out the panel, subscribes to
 * the MainToSkin and SkinToMain events and then hides itself. The subscriptions stay active while
 * the panel is hidden, so the MainToSkin handler is what shows it again. Each action changes
 * player data in DataManager, then resets list_0.numItems, which makes the list render every row
 * again through RenderListItem.
 */
using FairyGUI;
using UnityEngine;
public class UISkin : MonoBehaviour
{
    public static UISkin Instance;
    GComponent skinUI;
    GButton btn_home;
    GLoader n5;
    GGroup SkinList;    //组
    GList list_0;   //list
    /// <summary>
    /// Carries the chosen skin id from the ad button to the asynchronous ad callback; it stays -1
    /// until an ad button is pressed and is set back to -1 when an ad fails.
    /// </summary>
    int AdId = -1;
    int CurSkinLength;
    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        GRoot.inst.SetContentScaleFactor(720, 1280, UIContentScaler.ScreenMatchMode.MatchWidthOrHeight);
        skinUI = GetComponent<UIPanel>().ui;
        btn_home = skinUI.GetChild("btn_home").asButton;
        list_0 = skinUI.GetChild("list_0").asList;
        SkinList = skinUI.GetChild("SkinList").asGroup;
        btn_home.onClick.Add(btn_homeFun);

        // Height the 720x1280 design needs at this width; for example, 1080 wide gives
        // 1080/720*1280 = 1920, so a 1080x1920 screen keeps the designed list position.
        float matchHeight = Mathf.Ceil((Screen.width / 720f) * 1280f);

        Debug.Log(SkinList.y + " asd ");
        if (matchHeight != Screen.height)
        {
            // The three listed resolutions place the list one and a half home-button heights below
            // the button's top. For example, 1536x2048 gives a match height of 2731, not 2048, so
            // it takes this branch.
            if (Screen.width == 1668 && Screen.height == 2224 || Screen.width == 2048 && Screen.height == 2732 || Screen.width == 1536 && Screen.height == 2048)
            {
                SkinList.y = btn_home.y + btn_home.height * 3 / 2;
            }
            else
            {
                SkinList.y = SkinList.height;
            }
        }
        


        InitEvent();
        // Start runs only while the object is active, so hiding it after subscribing lets the
        // panel start hidden yet still respond to MainToSkin.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }
    void InitEvent() 
    {
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_MainToSkin, UserInfoEvent_MainToSkinFun);
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_SkinToMain, UserInfoEvent_SkinToMainFun);

    }
    void OnDestroy()
    {
        // UserInfoDic is static, so unsubscribing here stops it from invoking handlers on a
        // destroyed panel.
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_MainToSkin, UserInfoEvent_MainToSkinFun);
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_SkinToMain, UserInfoEvent_SkinToMainFun);
    }
    void btn_homeFun() 
    {
        SoundManager.getMe().PlayButton();
        EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_SkinToMain);
    }

    void UserInfoEvent_SkinToMainFun(object obj = null) 
    {
        gameObject.SetActive(false);
    }
    public void UserInfoEvent_MainToSkinFun(object obj = null) 
    {
        gameObject.SetActive(true);
        CurSkinLength = RoleCFG.dict.Count;
        list_0.itemRenderer = RenderListItem;
        // Setting numItems makes the list call RenderListItem once for each row; the action
        // handlers set it again to refresh every row.
        list_0.numItems = CurSkinLength;
    }
    void RenderListItem(int index, GObject obj) 
    {
        // Rows map to config ids starting at 1, so row 0 shows id 1 and row 4 shows id 5;
        // RoleCFG.dict must hold every id from 1 up to its count.
        int id = index + 1;
       
        GButton Skin = obj.asButton;
        GLoader icon = Skin.GetChild("load_icon").asLoader;
        GComponent use = Skin.GetChild("use").asCom;
        GButton btn_ad = Skin.GetChild("btn_ad").asButton;
        GButton btn_use = Skin.GetChild("btn_use").asButton;
        GButton btn_buy = Skin.GetChild("btn_buy").asButton;
        // Rows are rendered again on every refresh, so every control is hidden first and at most
        // one is shown again below.
        btn_buy.visible = false;
        btn_ad.visible = false;
        btn_use.visible = false;

        use.visible = false;
        RoleCFG curData = RoleCFG.dict[id];
        icon.icon = UIPackage.GetItemURL("main", "roleicon" + curData.icon);
        // The skin currently in use shows only its in-use marker and no button.
        if (curData.id== DataManager.getMe().GetUserNowRole().id)
        {
            use.visible = true;
            return;
        }
        // getState 0 is free to use, 1 unlocks after curData.need ads and 2 costs curData.need
        // gold. States 1 and 2 show the use button once the skin is in M_UserHasRoleInfoDic.
        if (curData.getState == 0)
        {
            btn_use.visible = true;
            // A handler is added only when the button has none, so repeated renders don't stack
            // extra calls on one click.
            if (btn_use.onClick.isEmpty)
            {
                btn_use.onClick.Add(() => { btn_useFun(id); });
                return;
            }
        }
        else if (curData.getState == 1) 
        {
            if (DataManager.getMe().M_UserHasRoleInfoDic.ContainsKey(curData.id))
            {
                btn_use.visible = true;
                if (btn_use.onClick.isEmpty)
                {
                    btn_use.onClick.Add(() => { btn_useFun(id); });
                    return;
                }
            }
            else 
            {
                btn_ad.visible = true;
                int curAdCount = DataManager.getMe().GetUserRoleAdInfo(curData.id);
                int maxAdCount = curData.need;
                // Shows ad progress as watched over needed, such as 2/3.
                btn_ad.GetChildAt(1).asTextField.text = curAdCount + "/" + maxAdCount;
                if (btn_ad.onClick.isEmpty)
                {
                    btn_ad.onClick.Add(() => { btn_adFun(id); });
                    return;
                }
            }
        }
        else if (curData.getState == 2)
        {
            if (DataManager.getMe().M_UserHasRoleInfoDic.ContainsKey(curData.id))
            {
                btn_use.visible = true;
                if (btn_use.onClick.isEmpty)
                {
                    btn_use.onClick.Add(() => { btn_useFun(id); });
                    return;
                }
            }
            else
            {
                btn_buy.visible = true;
                int curGoldCount = curData.need;
                btn_buy.GetChildAt(1).asTextField.text = curGoldCount+"";
                if (btn_buy.onClick.isEmpty)
                {
                    btn_buy.onClick.Add(() => { btn_buyFun(id); });
                }
            }
        }
    }
    void btn_useFun(int id) 
    {
        SoundManager.getMe().PlayButton();
        Debug.Log("btn_useFun");
        RoleCFG curData = RoleCFG.dict[id];

        DataManager.getMe().UserRoleID = curData.id;
        list_0.numItems = CurSkinLength;
        ShowRole(curData.getNameId());
    }
    void btn_adFun(int id) 
    {
        SoundManager.getMe().PlayButton();
        Debug.Log("btn_adFun");
        AdId = id;
        UnityToAndroid.GetMe().showRewardVideoAd(SkinCallBack);
    }
    void btn_buyFun(int id) 
    {
        SoundManager.getMe().PlayButton();
        Debug.Log("btn_buyFun");
        RoleCFG curData = RoleCFG.dict[id];
        // On success the skin is selected, marked owned and paid for, and the list is redrawn;
        // updateUserData then lets other panels show the new gold total.
        if (DataManager.getMe().UserGold>=curData.need)
        {
            DataManager.getMe().UserRoleID = curData.id;
            DataManager.getMe().SetUserHasRole(curData.id);
            DataManager.getMe().UserGold = -curData.need;
            list_0.numItems = CurSkinLength;
            ShowRole(curData.getNameId());
            EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_updateUserData);
        }
        else
        {
            // Otherwise only a tip is queued and no data changes.
            UIWordTip.Instance.SetShowText("金币不足");
            Debug.Log("金币不足");
        }
    }

    void ShowRole(int id) 
    {
        GameController.GetMe().SetUISkinRole(id);
    }

    void SkinCallBack(bool bo)
    {
        if (bo)
        {
            UIWordTip.Instance.SetShowText("观看视频完成！");
            RoleCFG curData = RoleCFG.dict[AdId];
            int curAdCount = DataManager.getMe().GetUserRoleAdInfo(curData.id);
            int maxAdCount = curData.need;
            // The count is read before the increment below, so with need 3 and 2 ads already
            // watched, 2 + 1 >= 3 unlocks and selects the skin on this third ad. The increment
            // still runs afterwards, leaving the count at 3.
            if (curAdCount + 1 >= maxAdCount)
            {
                DataManager.getMe().UserRoleID = curData.id;
                DataManager.getMe().SetUserHasRole(curData.id);
                ShowRole(curData.getNameId());
            }

            DataManager.getMe().AddUserRoleAdInfo(curData.id, 1);
            list_0.numItems = CurSkinLength;
        }
        else
        {
            AdId = -1;
            UIWordTip.Instance.SetShowText("视频出问题了，稍后再试！");
        }
    }
}
