// Stand-in for Unity's Java bridge and the game's Android activity with its ad SDK: banner and full-screen ads
// only show; a reward video answers through UnitySendMessage to the "UnityToAndroid" object, "false" (not
// watched) unless a test has set it to answer "true"; UnityOutGame ends the program.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Set only by a test's own call.
        internal static bool rewardVideoWatched;

        public void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "UnityShowBannerAd":
                    Host.output.WriteLine("(ad) banner");
                    break;
                case "UnityFullScreenAd":
                    Host.output.WriteLine("(ad) full screen");
                    break;
                case "UnityShowRewardVideoAd":
                    Host.output.WriteLine("(ad) reward video");
                    Host.messages.Enqueue(("UnityToAndroid", "RewardVideoAdPlayIsOk", rewardVideoWatched ? "true" : "false"));
                    break;
                case "UnityOutGame":
                    Host.output.WriteLine("(quit)");
                    Host.quit = true;
                    break;
                default:
                    throw new MissingMethodException("The activity has no method " + methodName);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className != "com.unity3d.player.UnityPlayer" || fieldName != "currentActivity")
            {
                throw new MissingFieldException(className, fieldName);
            }
            return (T)(object)new AndroidJavaObject();
        }
    }
}
