/*
 * Static event hub with two registries keyed by enum. Game events are stored both in eventDic and
 * in NotificationMgr under the enum member's name. GameRun dispatches only through
 * NotificationMgr, so eventDic just records who subscribed. User-info events live only in
 * UserInfoDic as multicast delegates that GameUserInfoRun invokes directly and synchronously.
 * Subscribers must call the matching Off method with the same delegate, or the static dictionaries
 * keep holding them.
 */
using Notifications;
using System.Collections.Generic;
using UnityEngine;
public delegate void EventDele(object obj = null);

public class EventManager
{
    // 数据中心系统
    // 观察者模式
    // 一个行为 被某个系统 关注了 就需要做集合记录起来

    // 游戏事件集合
    private static Dictionary<EventType, EventDele> eventDic = new Dictionary<EventType, EventDele>();

    // 用户信息
    public static Dictionary<UserInfoEventType, EventDele> UserInfoDic = new Dictionary<UserInfoEventType, EventDele>();

    // 关注时间
    public static void GameOn(EventType key, EventDele ev) 
    {
        // += combines handlers into one multicast delegate per key; subscribing the same handler
        // twice makes it run twice per event.
        if (eventDic.ContainsKey(key))
        {
            eventDic[key] += ev;
        }else
        {
            eventDic.Add(key, ev);
        }

        // The member name, such as "StartGame", is the NotificationMgr channel, so renaming an
        // enum member changes the channel.
        NotificationMgr.AddNotification(key.ToString(), ev);

    }
    public static void GameOff(EventType key, EventDele ev)
    {
        if (eventDic.ContainsKey(key))
        {
            eventDic[key] -= ev;
            // Removing the last handler leaves null; deleting the key keeps ContainsKey true only
            // for keys that still have handlers.
            if (eventDic[key] == null)
            {
                eventDic.Remove(key);
            }
        }

        NotificationMgr.RemoveNotification(key.ToString(), ev);
    }
    public static void GameRun(EventType key, object obj = null)
    {
        // 关注者都已登记在通知中心, 由它调用一次
        NotificationMgr.PostNotification(key.ToString(), obj);
    }

    // 关注时间
    public static void GameUserInfoOn(UserInfoEventType key, EventDele ev)
    {
        if (UserInfoDic.ContainsKey(key))
        {
            UserInfoDic[key] += ev;
        }
        else
        {
            UserInfoDic.Add(key, ev);
        }

    }
    public static void GameUserInfoOff(UserInfoEventType key, EventDele ev)
    {
        if (UserInfoDic.ContainsKey(key))
        {
            UserInfoDic[key] -= ev;
            if (UserInfoDic[key] == null)
            {
                UserInfoDic.Remove(key);
            }
        }

    }
    public static void GameUserInfoRun(UserInfoEventType key, object obj = null)
    {
        if (UserInfoDic.ContainsKey(key))
        {
            // Handlers run in subscription order before this returns; a key with no handlers is
            // ignored.
            UserInfoDic[key](obj);
        }
    }
    
    
}
public enum EventType 
{
    LoadTxt,
    LoadPrefabs,
    LoadRole,
    InitMap,
    StartGame,
    RunGame,
    EndGame,
}
/// <summary>
/// 动作类型
/// </summary>
public enum RoleActions
{
    Idle,
    stand,
    kongzhong,
    luodi1,
    luodi2,
    datiao1,
    datiao2,
    huachan,
    kualan,
    cefan1,
    cefan2,
    paoqiangleft,
    rightjump,
    paoqiangright,
    leftjump,
    paqiang,
    climbend,
    run,
    jump,
    Climb,
    Freefalling,
    left_climb,
    right_climb,
    right_jump,
    left_jump,
    playPalouAction,
    jiasuJump,
    xshunyi,
    downSlide,
    slidejiasu,
    surmount,
    lockclimb
}
public enum UserInfoEventType 
{
    UserInfoEvent_updateUserData,
    UserInfoEvent_SkinToMain,//皮肤转主界面
    UserInfoEvent_MainToSkin,//主界面转皮肤
    UserInfoEvent_EnterToResult,//角色到达终点
    UserInfoEvent_MainToShiYong,//主界面到试用
    UserInfoEvent_ShiYongToMain,//试用界面到主界面
    UserInfoEvent_ShiYongToUIShow,
    UserInfoEvent_ShiYongToUINoShow,
}
