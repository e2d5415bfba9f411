// Stand-ins for the SDKs that are not on this machine: the publisher's CMPlaySDKUtils, AppsFlyer (analytics),
// Facebook (Facebook.Unity.FB) and Nice Vibrations (the device's haptics). Each logs what it is told.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CMPlaySDKUtils
{
    public static CMPlaySDKUtils Instance { get; private set; }

    public static void Initialize() { Instance = new CMPlaySDKUtils(); Debug.Log("CMPlaySDK: Initialize"); }
    public void SetUnityInit(bool value) { Debug.Log("CMPlaySDK: SetUnityInit " + value); }
}

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { Debug.Log("AppsFlyer: key " + key); }
    public static void setAppID(string appId) { Debug.Log("AppsFlyer: app " + appId); }
    public static void init(string key, string callbackObject) { Debug.Log("AppsFlyer: init " + key + " " + callbackObject); }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer: " + eventName + " {" + string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value)) + "}");
    }
}

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete)
        {
            Debug.Log("Facebook: Init");
            IsInitialized = true;
            // Here the callback runs at once inside Init, while the Facebook SDK calls it later,
            // once initialization completes.
            onInitComplete();
        }

        public static void ActivateApp() { Debug.Log("Facebook: ActivateApp"); }
    }
}

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type, bool defaultToRegularVibrate = false) { Debug.Log("Haptic: " + type); }
    }
}
