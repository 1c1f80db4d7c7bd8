/*
 * Gets the current Android activity from UnityPlayer's static currentActivity on every call, and
 * asks it to show a toast or start WeChat sign-in.
 */
using UnityEngine;

//安卓接口：通过当前 Activity 调用安卓端的方法
public static class AndroidMgr
{
    static AndroidJavaObject Activity()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    //安卓提示
    public static void ShowAndroidMessage(string message)
    {
        Activity().Call("ShowToast", message);
    }

    //微信登录，结果由安卓端回调 GameManager 物体上的 CallBackWXLogin(code)
    public static void WXLogin()
    {
        Activity().Call("WXLogin");
    }
}
