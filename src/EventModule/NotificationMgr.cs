using System.Collections.Generic;

namespace Notifications
{
    // 通知中心: 按名字登记处理函数, 发送时调用该名字下的全部处理函数
    public class NotificationMgr
    {
        /// <summary>
        /// Shared by all callers; names are never removed, only their handler lists shrink.
        /// </summary>
        private static Dictionary<string, List<EventDele>> notificationDic = new Dictionary<string, List<EventDele>>();

        public static void AddNotification(string name, EventDele dele)
        {
            if (!notificationDic.ContainsKey(name))
            {
                notificationDic.Add(name, new List<EventDele>());
            }
            notificationDic[name].Add(dele);
        }

        public static void RemoveNotification(string name, EventDele dele)
        {
            if (notificationDic.ContainsKey(name))
            {
                // Removes only the last matching registration, so a handler added twice needs two
                // removals.
                int index = notificationDic[name].FindLastIndex(d => d == dele);
                if (index >= 0)
                {
                    notificationDic[name].RemoveAt(index);
                }
            }
        }

        public static void PostNotification(string name, object obj = null)
        {
            if (notificationDic.ContainsKey(name))
            {
                // Dispatch runs over a copy, so handlers may add or remove during a post. A
                // handler removed mid-post is still called in that round.
                foreach (EventDele dele in notificationDic[name].ToArray())
                {
                    dele(obj);
                }
            }
        }
    }
}
