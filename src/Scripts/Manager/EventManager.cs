/*
 * A static publish–subscribe hub with two separate tables, one keyed by EventType and one by
 * UserInfoEventType, each mapping a type to an ordered list of EventDele handlers that take one
 * optional object argument. The On methods add handlers, the Off methods remove them, and the Run
 * methods call them in registration order. The tables are static, so registrations outlive scenes
 * until they are removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{

    static Dictionary<EventType, List<EventDele>> EventDeleDic = new Dictionary<EventType, List<EventDele>>();
    static Dictionary<UserInfoEventType, List<EventDele>> UserInfoEventDeleDic = new Dictionary<UserInfoEventType, List<EventDele>>();

    //存储 指定 EventType 访问
    static public void GameOn(EventType type, EventDele dele)
    {
        if (EventDeleDic == null)
        {
            EventDeleDic = new Dictionary<EventType, List<EventDele>>();
        }

        if (!EventDeleDic.ContainsKey(type))
        {
            EventDeleDic.Add(type, new List<EventDele>());
        }
        // Duplicates are not checked, so a handler registered twice runs twice and needs two Off
        // calls.
        EventDeleDic[type].Add(dele);
    }

    //删除 指定 EventType 访问 静态的不会被销毁 要主动的删除
    static public void GameOff(EventType type, EventDele dele)
    {
        if (EventDeleDic == null)
        {
            EventDeleDic = new Dictionary<EventType, List<EventDele>>();
            return;
        }

        if (!EventDeleDic.ContainsKey(type))
        {
            EventDeleDic.Add(type, new List<EventDele>());
            return;
        }

        for (int i = 0; i < EventDeleDic[type].Count; i++)
        {
            // Delegate equality compares target and method, so a freshly built EventDele for the
            // same method of the same object matches; only the first match is removed.
            if (EventDeleDic[type][i] == dele)
            {
                EventDeleDic[type].RemoveAt(i);
                break;
            }
        }
    }

    //调用 指定 EventType 访问
    static public void GameRun(EventType type, object obj = null)
    {
        if (EventDeleDic == null)
        {
            EventDeleDic = new Dictionary<EventType, List<EventDele>>();
            return;
        }

        // Raising a type with no list creates an empty one and returns, so firing before anyone
        // registers does nothing rather than failing.
        if (!EventDeleDic.ContainsKey(type))
        {
            EventDeleDic.Add(type, new List<EventDele>());
            return;
        }

        for (int i = 0; i < EventDeleDic[type].Count; i++)
        {
            // Handlers run synchronously in registration order; one that throws stops those after
            // it.
            EventDeleDic[type][i](obj);
        }
    }

    /// <summary>
    /// The user-info methods follow the same rules as the EventType ones, over the separate table.
    /// </summary>
    static public void GameUserInfoOn(UserInfoEventType type, EventDele dele)
    {
        if (UserInfoEventDeleDic == null)
        {
            UserInfoEventDeleDic = new Dictionary<UserInfoEventType, List<EventDele>>();
        }

        if (!UserInfoEventDeleDic.ContainsKey(type))
        {
            UserInfoEventDeleDic.Add(type, new List<EventDele>());
        }
        UserInfoEventDeleDic[type].Add(dele);
    }

    //删除 指定 EventType 访问 静态的不会被销毁 要主动的删除
    static public void GameUserInfoOff(UserInfoEventType type, EventDele dele)
    {
        if (UserInfoEventDeleDic == null)
        {
            UserInfoEventDeleDic = new Dictionary<UserInfoEventType, List<EventDele>>();
            return;
        }

        if (!UserInfoEventDeleDic.ContainsKey(type))
        {
            UserInfoEventDeleDic.Add(type, new List<EventDele>());
            return;
        }

        for (int i = 0; i < UserInfoEventDeleDic[type].Count; i++)
        {
            if (UserInfoEventDeleDic[type][i] == dele)
            {
                UserInfoEventDeleDic[type].RemoveAt(i);
                break;
            }
        }
    }

    //调用 指定 EventType 访问
    static public void GameUserInfoRun(UserInfoEventType type, object obj = null)
    {
        if (UserInfoEventDeleDic == null)
        {
            UserInfoEventDeleDic = new Dictionary<UserInfoEventType, List<EventDele>>();
            return;
        }

        if (!UserInfoEventDeleDic.ContainsKey(type))
        {
            UserInfoEventDeleDic.Add(type, new List<EventDele>());
            return;
        }

        for (int i = 0; i < UserInfoEventDeleDic[type].Count; i++)
        {
            UserInfoEventDeleDic[type][i](obj);
        }
    }
}
