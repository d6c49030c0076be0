// Stand-in for the client's account helpers: reading a web reply as a table, checking a password.
using System.Collections;
using Dalnoro.App.UI;
using Qingame.Utils;
using UnityEngine.Networking;

public static class AccountUtil
{
    public static Hashtable ResultToHashtable(UnityWebRequest www)
    {
        return www == null || www.downloadHandler == null ? null : JsonUtil.jsonDecode(www.downloadHandler.text) as Hashtable;
    }

    public static void ShowCodeFloatTips(string code, string message)
    {
        UIManager.ShowFloatTips(message, 1);
    }

    public static bool VerifyPassword(string text)
    {
        return !string.IsNullOrEmpty(text);
    }

    public static bool VerifyRegisterPassword(string password)
    {
        return !string.IsNullOrEmpty(password);
    }
}
