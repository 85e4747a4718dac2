/*
 * Scene controller that raises InitMap when it starts and reacts to EndGame by raising
 * EnterToResult two seconds later. On user-info events it switches between the main camera and the
 * UIpifu and UIshiyong panels, asking MapManager to build the displayed role under the panel being
 * shown. Handlers are registered in Start and removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{
    private static GameController _instance;
    public static GameController GetMe()
    {
        // Null until Start has run on the scene's instance.
        return _instance;
    }

    
    public Camera MainCamera;
    private CameraManager _CameraManager;

    public CameraManager MainCameraManager
    {
        get
        {
            // The CameraManager is looked up once on MainCamera and then cached.
            if (_CameraManager==null)
            {
                _CameraManager = MainCamera.GetComponent<CameraManager>();
            }
            return _CameraManager;
        }
    }

    public GameObject GBBuild;// 游戏 建筑

    public GameObject UIpifu;// 皮肤UI 界面 角色
    public GameObject UIshiyong;// 皮肤UI 界面 功效
    public bool IsAddSpeed;
    // Start is called before the first frame update
    void Start()
    {
        _instance = this;
        InitEvent();
    }


    private void InitEvent()
    {
        
        // InitMap is raised before the registrations below, so only handlers added before this
        // call receive it.
        EventManager.GameRun(EventType.InitMap);
        EventManager.GameOn(EventType.EndGame, new EventDele(EndGameHandlerFun));

        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_MainToSkin, new EventDele(UserInfoEvent_MainToSkinFun));
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_SkinToMain, new EventDele(UserInfoEvent_SkinToMainFun));

        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_ShiYongToUIShow, new EventDele(UserInfoEvent_ShiYongToUIShowFun));
        EventManager.GameUserInfoOn(UserInfoEventType.UserInfoEvent_ShiYongToUINoShow, new EventDele(UserInfoEvent_ShiYongToUINoShowFun));


    }

    // Update is called once per frame
    void Update()
    {

    }

    private void EndGameHandlerFun(object obj = null) {
        // The coroutine is started by name, so the string must match IEEndGameHandlerFun exactly.
        StartCoroutine("IEEndGameHandlerFun");
        
    }

    IEnumerator IEEndGameHandlerFun() {

        yield return new WaitForSeconds(2.0f);
        EndGameFun();
    }

    private void EndGameFun()
    {
        EventManager.GameUserInfoRun(UserInfoEventType.UserInfoEvent_EnterToResult);
    }
    //从 主页面进入到 皮肤页面
    private void UserInfoEvent_MainToSkinFun(object obj = null)
    {
        MainCamera.gameObject.SetActive(false);
        UIpifu.SetActive(true);
        // Shows the current role's model, picked by the number in its config name.
        SetUISkinRole(DataManager.getMe().GetUserNowRole().getNameId());
    }

    public void SetUISkinRole(int id) {
        MapManager.getMe().CreateUIRole(UIpifu.transform, id);
    }

    //从皮肤化面进入到 主页面
    private void UserInfoEvent_SkinToMainFun(object obj = null)
    {
        MainCamera.gameObject.SetActive(true);
        UIpifu.SetActive(false);
    }


    public void UserInfoEvent_ShiYongToUIShowFun(object obj = null)
    {
        // obj must be a boxed int role id; null or another type throws on the cast.
        int m_ID = (int)obj;
        MainCamera.gameObject.SetActive(false);
        UIshiyong.SetActive(true);
        MapManager.getMe().CreateUIRole(UIshiyong.transform, m_ID);
    }

    public void UserInfoEvent_ShiYongToUINoShowFun(object obj = null)
    {
        MainCamera.gameObject.SetActive(true);
        UIshiyong.SetActive(false);
    }


    void OnDestroy()
    {
        // New delegates for the same methods compare equal to the registered ones, so these calls
        // remove them.
        EventManager.GameOff(EventType.EndGame, new EventDele(EndGameHandlerFun));
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_MainToSkin, new EventDele(UserInfoEvent_MainToSkinFun));
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_SkinToMain, new EventDele(UserInfoEvent_SkinToMainFun));
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_ShiYongToUIShow, new EventDele(UserInfoEvent_ShiYongToUIShowFun));
        EventManager.GameUserInfoOff(UserInfoEventType.UserInfoEvent_ShiYongToUINoShow, new EventDele(UserInfoEvent_ShiYongToUINoShowFun));
    }
}
