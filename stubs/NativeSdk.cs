// Stand-in for the native side of the Android build: the ad and billing SDK's Java class
// com.obritra.sdk.U3dPlugin and the engine's com.unity3d.player.UnityPlayer, reached through AndroidJavaClass.
// No ad is shown and nothing is billed: an ad (state 1) counts as watched at once, a paid offer stays unpaid.
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace com.obritra.sdk
{
    public static class U3dPlugin
    {
        /// <summary>The SDK's answer for an id, "state,seconds,x,seconds60"; the host or a test sets them.</summary>
        public static readonly Dictionary<string, string> answers = new Dictionary<string, string>();
        /// <summary>What the SDK was asked to do, "id,param1,param2".</summary>
        public static readonly List<string> calls = new List<string>();

        public static string U3dCallIOSBackString(string id, string param1, string param2)
        {
            return answers.TryGetValue(id, out string answer) ? answer : "0,0,0,0";
        }

        public static void U3dCallIOS(string id, string param1, string param2)
        {
            calls.Add(id + "," + param1 + "," + param2);
            if (U3dCallIOSBackString(id, param1, param2).Split(',')[0] == "1")
                com.unity3d.player.UnityPlayer.UnitySendMessage("UnityCallSDK", "SDKCallU3D", id);
        }

        public static string getAndRe(string id, string param1, string param2)
        {
            string[] answer = U3dCallIOSBackString(id, param1, param2).Split(',');
            var state = new Dictionary<string, string> { { "id", id }, { "state", answer[0] }, { "timeInterval", answer[1] }, { "act", answer[2] } };
            com.unity3d.player.UnityPlayer.UnitySendMessage("UnityCallSDK", "ThreadGetState", JsonMapper.ToJson(state));
            return answer[0] == "1" || answer[0] == "3" ? id : string.Empty;
        }
    }
}

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        /// <summary>Sends the message to the active object of that name, as the engine does.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            GameObject.Find(gameObjectName)?.SendMessage(methodName, message);
        }
    }

    public class UnityPlayerActivity
    {
        /// <summary>The sign-in images' info, which a host sets.</summary>
        public string info = string.Empty;

        public string GetInfo() { return info; }
    }
}
