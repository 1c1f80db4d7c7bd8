/*
 * Keeps the player's account, props, level stars, rankings and withdrawal records as the game
 * server sends them, and posts forms to theURL plus an endpoint name. Every request goes through
 * the Post coroutine. Post runs its callback only when the reply's code is 0, and otherwise shows
 * the reply's msg as an Android toast. Requests built with Form carry the uid that LoginReply
 * stores, so they need a login first. Each callback updates the fields here and then has
 * GameManager, LevelManager or RedPaperManager redraw from them.
 */
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

//与游戏服务器通信：登录、注册、关卡星级、排行榜、道具、提现
public class HttpManager : MonoBehaviour
{
    private GameManager gameManager;
    private LevelManager levelmanager;
    private RedPaperManager redPaperManager;

    //服务器地址和登录类型（安卓端 CallBackModifyLoginType 传入）
    public string theURL;
    public int logintype;
    //登录的玩家编号
    private int uid;

    //登录、注册
    public string account;
    public string password;
    public string thenickname;
    public string username;
    public string passwordagain;
    public string email;

    //用户信息
    public string nickname;
    public string headimgurl;
    /// <summary>
    /// When this is 1, LoginReply calls FCM_Open with the reply's fcm_title and fcm_content.
    /// </summary>
    public int underagetype;
    public int redtips;
    /// <summary>
    /// The price is kept in the server's string form and never parsed.
    /// </summary>
    public string price;
    public string withdrawalprice;

    //道具 1提示 2加时
    public int prop1;
    public int prop2;
    public int prop_type;
    //关卡类型 2找不同 1找东西
    public int ptype;

    //关卡星级，当前可玩关卡（从0开始）
    public int currentlv_different;
    public int currentlv_thing;
    /// <summary>
    /// There is one slot per level, 100 and 150 of them. ReadStars writes one entry per star value
    /// in the reply, so a longer reply array would run past the end.
    /// </summary>
    public int[] starlv_different = new int[100];
    public int[] starlv_thing = new int[150];

    //排行榜
    public int ranknub_different;
    public int ranknub_thing;
    /// <summary>
    /// The top rank rows fill from index 0; ranknub_different and ranknub_thing say how many are
    /// valid.
    /// </summary>
    public string[] imgurl_rank_different = new string[20];
    public string[] imgurl_rank_thing = new string[20];
    public string[] nickname_rank_different = new string[20];
    public string[] nickname_rank_thing = new string[20];
    public int[] staramount_rank_different = new int[20];
    public int[] staramount_rank_thing = new int[20];
    public int currentrank_different;
    public int currentrank_thing;

    //提现记录
    public int recordnub;
    /// <summary>
    /// There are 100 slots for withdrawal records; recordnub says how many are filled.
    /// </summary>
    public string[] record_addtime = new string[100];
    public string[] record_result = new string[100];
    public string[] record_price = new string[100];

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        levelmanager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<LevelManager>();
        redPaperManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<RedPaperManager>();
    }

    //账号登录
    public void Login()
    {
        WWWForm form = new WWWForm();
        form.AddField("account", account);
        form.AddField("password", password);
        // Both login ways pass loading as true, so the loading view covers the request.
        StartCoroutine(Post("login", form, LoginReply, true));
    }

    //微信登录：安卓端授权后回调 CallBackWXLogin
    public void WXLogin()
    {
        AndroidMgr.WXLogin();
    }

    public void CallBackWXLogin(string code)
    {
        WWWForm form = new WWWForm();
        form.AddField("code", code);
        StartCoroutine(Post("wxlogin", form, LoginReply, true));
    }

    //注册
    public void Register()
    {
        // Only username, both passwords and email are checked here; thenickname may be empty.
        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(passwordagain) || string.IsNullOrEmpty(email))
        {
            AndroidMgr.ShowAndroidMessage("请填写完整的注册信息");
            return;
        }
        if (password != passwordagain)
        {
            AndroidMgr.ShowAndroidMessage("两次输入的密码不一致");
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("password", password);
        form.AddField("nickname", thenickname);
        form.AddField("email", email);
        StartCoroutine(Post("register", form, jsonInfo =>
        {
            // After a successful registration the new username goes into account, so Login can
            // follow with the same password.
            account = username;
            AndroidMgr.ShowAndroidMessage("注册成功");
            gameManager.RegisterSuccess();
        }));
    }

    //排行榜
    public void UpdateRank()
    {
        StartCoroutine(Post("rank", Form(), jsonInfo =>
        {
            // Each list is overwritten from index 0. Rows past the new count keep their old values
            // but lie beyond ranknub.
            ranknub_different = ReadRank((JArray)jsonInfo["different"], imgurl_rank_different, nickname_rank_different, staramount_rank_different);
            ranknub_thing = ReadRank((JArray)jsonInfo["thing"], imgurl_rank_thing, nickname_rank_thing, staramount_rank_thing);
            currentrank_different = (int)jsonInfo["myrank_different"];
            currentrank_thing = (int)jsonInfo["myrank_thing"];
            gameManager.UpdateRank_Different();
            gameManager.UpdateRank_Thing();
        }));
    }

    //保存关卡星级
    public void UpdateGuanKa(int lv, int star, int score)
    {
        // ptype must already hold the mode being played (2 or 1) when this is called, since it
        // tells the server which star list lv belongs to.
        WWWForm form = Form();
        form.AddField("ptype", ptype);
        form.AddField("lv", lv);
        form.AddField("star", star);
        form.AddField("score", score);
        // The reply is used only for its code check, so a failure just shows the toast.
        StartCoroutine(Post("guanka", form, jsonInfo => { }));
    }

    //使用道具后同步数量
    public void UserDaoJu()
    {
        // This sends the current counts, not a change, so prop1 and prop2 must be updated before
        // the call.
        WWWForm form = Form();
        form.AddField("prop1", prop1);
        form.AddField("prop2", prop2);
        StartCoroutine(Post("usedaoju", form, jsonInfo => { }));
    }

    //道具用完，向服务器领取
    public void ModifyDaoJu()
    {
        WWWForm form = Form();
        // prop_type chooses which prop the server refills. Both counts are then replaced from the
        // reply and redrawn.
        form.AddField("prop_type", prop_type);
        StartCoroutine(Post("modifydaoju", form, jsonInfo =>
        {
            prop1 = (int)jsonInfo["prop1"];
            prop2 = (int)jsonInfo["prop2"];
            gameManager.UpdateProp();
        }));
    }

    //提现
    public void Tixian()
    {
        WWWForm form = Form();
        // withdrawalprice goes as text. On code 0, redtips, price and the whole record list are
        // replaced and redrawn.
        form.AddField("price", withdrawalprice);
        StartCoroutine(Post("tixian", form, jsonInfo =>
        {
            redtips = (int)jsonInfo["redtips"];
            price = jsonInfo["price"].ToString();
            ReadRecords((JArray)jsonInfo["records"]);
            redPaperManager.UpdateRedPaperText();
            redPaperManager.UpdateRecord();
        }));
    }

    //带玩家编号的表单
    WWWForm Form()
    {
        // uid is 0 until LoginReply sets it.
        WWWForm form = new WWWForm();
        form.AddField("uid", uid);
        return form;
    }

    //发送请求，code 为 0 时处理返回的数据
    IEnumerator Post(string api, WWWForm form, Action<JObject> ok, bool loading = false)
    {
        // The loading view closes before the error check, so it closes whether the request failed
        // or not.
        if (loading)
        {
            gameManager.Loading();
        }
        // The endpoint name is appended as is, so theURL must end in '/': "<server>/" plus "login"
        // gives "<server>/login".
        WWW www = new WWW(theURL + api, form);
        yield return www;
        if (loading)
        {
            gameManager.CloseLoading();
        }
        // A network error shows one toast and skips the reply, so the callback never runs.
        if (www.error != null)
        {
            Debug.Log(www.error);
            AndroidMgr.ShowAndroidMessage("网络连接失败，请检查网络");
            yield break;
        }
        // The body must be a JSON object with an integer code, and any code other than 0 must come
        // with msg.
        JObject jsonInfo = (JObject)JsonConvert.DeserializeObject(www.text);
        if ((int)jsonInfo["code"] == 0)
        {
            ok(jsonInfo);
        }
        else
        {
            AndroidMgr.ShowAndroidMessage(jsonInfo["msg"].ToString());
        }
    }

    //登录成功（账号和微信共用）
    void LoginReply(JObject jsonInfo)
    {
        // Every key read here must be in the reply, since a missing one makes the cast or ToString
        // throw.
        uid = (int)jsonInfo["uid"];
        nickname = jsonInfo["nickname"].ToString();
        headimgurl = jsonInfo["headimgurl"].ToString();
        redtips = (int)jsonInfo["redtips"];
        price = jsonInfo["price"].ToString();
        prop1 = (int)jsonInfo["prop1"];
        prop2 = (int)jsonInfo["prop2"];
        underagetype = (int)jsonInfo["underage"];

        //已玩过的关卡数，下一关为当前关卡
        gameManager.finddifferentbestlv = ReadStars((JArray)jsonInfo["different"], starlv_different);
        gameManager.findthingbestlv = ReadStars((JArray)jsonInfo["thing"], starlv_thing);
        currentlv_different = Math.Min(gameManager.finddifferentbestlv, 99);
        currentlv_thing = Math.Min(gameManager.findthingbestlv, 149);
        ReadRecords((JArray)jsonInfo["records"]);

        // The redraws run only after every field above is set, so each reads the new values.
        gameManager.LoginSuccess();
        gameManager.UpdateUserBasic();
        gameManager.UpdateProp();
        levelmanager.StartUpdateLevel_Different();
        levelmanager.StartUpdateLevel_Thing();
        redPaperManager.UpdateRedPaperText();
        redPaperManager.UpdateRecord();
        //未成年人显示防沉迷
        if (underagetype == 1)
        {
            gameManager.FCM_Open(jsonInfo["fcm_title"].ToString(), jsonInfo["fcm_content"].ToString());
        }
    }

    int ReadStars(JArray stars, int[] starlv)
    {
        // The whole array is zeroed first, so levels absent from the reply read 0 stars.
        Array.Clear(starlv, 0, starlv.Length);
        for (int i = 0; i < stars.Count; i++)
        {
            starlv[i] = (int)stars[i];
        }
        return stars.Count;
    }

    int ReadRank(JArray rows, string[] imgurl, string[] names, int[] stars)
    {
        for (int i = 0; i < rows.Count; i++)
        {
            imgurl[i] = rows[i]["headimgurl"].ToString();
            names[i] = rows[i]["nickname"].ToString();
            stars[i] = (int)rows[i]["star"];
        }
        return rows.Count;
    }

    void ReadRecords(JArray records)
    {
        // recordnub takes the reply's count. Entries past it keep old text and are not counted.
        recordnub = records.Count;
        for (int i = 0; i < recordnub; i++)
        {
            record_addtime[i] = records[i]["addtime"].ToString();
            record_result[i] = records[i]["result"].ToString();
            record_price[i] = records[i]["price"].ToString();
        }
    }
}
