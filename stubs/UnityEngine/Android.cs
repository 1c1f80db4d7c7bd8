// Stand-in for the Android device the game runs on (its activity), written so the game's scripts run without it.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // The device's WeChat sign-in code, sent back on WXLogin.
        public static string WeChatCode = "wx-device-1";

        // Every static field read gives the activity.
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject();

        // ShowToast prints the toast; WXLogin answers at once as UnitySendMessage does; anything else is ignored.
        public void Call(string methodName, params object[] args)
        {
            if (methodName == "ShowToast")
                Runner.Print("toast: " + args[0]);
            else if (methodName == "WXLogin")
                GameObject.Find("GameManager").SendMessage("CallBackWXLogin", WeChatCode);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
