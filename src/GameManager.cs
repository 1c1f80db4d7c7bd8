/*
 * Runs both game modes, chosen by gametype (1 for the difference levels, 2 for the object levels),
 * and switches the many canvases that make up the app's screens. Starting a level goes from
 * GameStart through LoadImg, which starts a five-second loading watchdog, to JsonRead*, which
 * reads the level JSON from Resources, registers the click buttons with ButtonControl and asks
 * ImageManager for the pictures. CloseLoadImg then leads to CloseLoad and ImgLoadSuccess, which
 * reset score and gametime and start the countdown that Update ticks once per second. JudgeButton,
 * AddScore and DeductTime change the shared score, gametime and buttonclick state, and GameOver or
 * GameSuccess end the round, show stars and report the result through HttpManager. The remaining
 * methods drive the login, agreement, ranking, wallet, ad and settings screens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class GameManager : MonoBehaviour
{
    private ButtonControl buttoncontrol;
    private LevelManager levelmanager;
    private SoundManager soundManager;
    private FrameAnimtion3D frameanimtion3d;
    private HttpManager httpManager;
    private ImageManager imageManager;
    private RedPaperManager redPaperManager;
    private GuideManager guideManager;


    /// <summary>
    /// Filled by UpdateThingImage for indices 0 to pointnub-1, so a level with more than 10 points
    /// would run past this array.
    /// </summary>
    private GameObject[] thingimage = new GameObject[10];

    public GameObject canvas_game_finddifferent;
    public GameObject canvas_game_findthing;
    public GameObject canvas_level_finddifferent;
    public GameObject canvas_level_findthing;
    public GameObject canvas_home;
    public GameObject canvas_login;
    public GameObject canvas_register;
    public GameObject canvas_enter;
    public GameObject canvas_gamesuccess;
    public GameObject canvas_gameover;
    public GameObject canvas_isexit;
    public GameObject canvas_setup;
    public GameObject canvas_useragreement;
    public GameObject canvas_privacy;
    public GameObject canvas_aboutus;
    public GameObject canvas_privacy_open;
    public GameObject canvas_useragreement_open;
    public GameObject canvas_loading;
    public GameObject canvas_rank;
    public GameObject canvas_rank_different;
    public GameObject canvas_rank_thing;
    public GameObject canvas_load;
	public GameObject canvas_mywallet;
	public GameObject canvas_withdrawal;
    public GameObject canvas_bubblead;
    public GameObject canvas_getbubbleredpaper;
    public GameObject canvas_fcm;


    public Text text_myrank_different;
    public Text text_myrank_thing;

    public RawImage head;
    public Text nickname;

    public InputField account_login;
    public InputField password_login;
    public InputField account_register;
    public InputField password_register;
    public InputField passwordagain_register;
    public InputField email_register;

    public RawImage differentimage1;
    public RawImage differentimage2;
    public RawImage findthingimage;
    public GameObject thingprefab;
    public GameObject thingparent;
    public Image slider_load;

    public GameObject[] pos = new GameObject[1195];

    private string[] image_thing = new string[10];

    /// <summary>
    /// Position value of every small button in the current level, indexed by the global
    /// small-button number that JsonRead* hands to ButtonControl.InstanceButton.
    /// </summary>
    private int[] thepos = new int[500];
    /// <summary>
    /// Running totals of small buttons: target i owns the global indices from buttonnub[i] up to
    /// buttonnub[i+1]-1. For buttonpos entries "3,4" and "7,8,9" it holds 0, 2, 5, so index 3
    /// belongs to target 1. Its 11 slots allow 10 targets.
    /// </summary>
    private int[] buttonnub = new int[11];

    //“成功”界面星星显示
    public GameObject gameoverscore;

    //游戏类型和关卡
    public int gametype = 0;
    /// <summary>
    /// Level being played. Next and Again start levels based on it, and DelayGameSuccess uses it
    /// for stars, unlocking and the server report.
    /// </summary>
    private int nowlv;

    //用于判断关卡进度，进行解锁
    public int findthingbestlv = 0;
    /// <summary>
    /// Both best-level fields only rise through Math.Max in DelayGameSuccess, so replaying a lower
    /// level never lowers them. Starting at 0 leaves only level 1 playable.
    /// </summary>
    public int finddifferentbestlv = 0;
    /// <summary>
    /// Star count of the last success: 3 if every point was found, 2 if one was missing, 1 if two
    /// were missing. If the score fits none of these cases, the previous value carries over.
    /// </summary>
    private int starlv = 0;

    //倒计时
    private bool iscountdown = false;
    public Text countdowntext;
    public Text scoretext;
    public int score = 0;
    /// <summary>
    /// Seconds left in the round, set to 120 when a round or the countdown starts. Penalties can
    /// push it below zero, and Update ends the round once it is negative.
    /// </summary>
    public int gametime;
    /// <summary>
    /// Fraction of a second gathered since the last tick. It is reset to 0 rather than reduced by
    /// 1, so the overshoot of each tick is dropped.
    /// </summary>
    public float timer;

    public Text downtime;

    //道具文字
    private int prop_tipsnub = 2;
    private int prop_addtimenub = 2;
    public Text prop_tipstext;
    public Text prop_addtimetext;
    

    //判断当前操作按钮
    private bool isover = false;
    private string from_path;
    private string file_name;
    private string image_name1;
    private string image_name2;
    private string image_name3;
    //界面上的按钮数量
    private int pointnub;
    private string buttonpos;
    //每一个按钮的数值
    private int buttonmax;
    private int buttonmin;
    //判断这个按钮是否已经被点击过
    private bool[] buttonclick = new bool[10];
    //判断当前按下按钮是不是对应游戏中的按钮
    private bool isRight = false;

    //提示框
    public GameObject tipsbox;
    /// <summary>
    /// Seconds the tips box stays up. TipsBox sets it and Update counts it down.
    /// </summary>
    private float tipsshowtime;
    private bool isshowtips=false;

    //判断首次进入游戏
    private int istheone = 0;
    //功能
    private bool isload = false;
    /// <summary>
    /// State of the agreement checkbox set through Agree. ClosePrivacyClause, CloseUserAgreement
    /// and Iknow refuse to continue while it is false.
    /// </summary>
    public bool cantonext=false;
    public GameObject button_BGM;
    public GameObject button_Source;

    //正常音乐
    private bool music =true;
    //音效
    private bool source =true;
    //页数
    public Text levelthingpage;
    public Text leveldifferentpage;
    //寻找物体的页数
    private int thing_page = 1;
    //找不同
    private int different_page = 1;
    private int privacyagreed=0;
    private int useragreementagreed=0;
    /// <summary>
    /// Seconds the loading bar waits before giving up. Update fills the bar as (5 - loadtime) / 5,
    /// so after 2 seconds loadtime is 3 and the fill is 0.4.
    /// </summary>
    private float loadtime = 5f;

    /// <summary>
    /// Login-page agreement checkbox, set through AgreeLogin. ToLogin only starts WXLogin while it
    /// is true.
    /// </summary>
    public bool ison = true;

    // Start is called before the first frame update
    void Start()
    {
        // All managers are components on the object tagged GameManager. A missing component leaves
        // its field null, and the first call through that field would then throw.
        buttoncontrol = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ButtonControl>();
        levelmanager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<LevelManager>();
        soundManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<SoundManager>();
        httpManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<HttpManager>();
        imageManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ImageManager>();
        redPaperManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<RedPaperManager>();
        guideManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GuideManager>();
        canvas_game_finddifferent.SetActive(false);
        canvas_game_findthing.SetActive(false);
        canvas_level_finddifferent.SetActive(false);
        canvas_level_findthing.SetActive(false);
        canvas_home.SetActive(false);
        canvas_login.SetActive(false);
        canvas_register.SetActive(false);
        canvas_enter.SetActive(true);
        canvas_gamesuccess.SetActive(false);
        canvas_gameover.SetActive(false);
        canvas_isexit.SetActive(false);
        canvas_setup.SetActive(false);
        canvas_useragreement.SetActive(false);
        canvas_useragreement_open.SetActive(false);
        canvas_privacy.SetActive(false);
        canvas_privacy_open.SetActive(false);
        canvas_loading.SetActive(false);
        canvas_rank.SetActive(false);
        canvas_load.SetActive(false);
		canvas_mywallet.SetActive(false);
		canvas_withdrawal.SetActive(false);
        canvas_bubblead.SetActive(false);
        canvas_getbubbleredpaper.SetActive(false);

        ison = true;
        downtime.gameObject.SetActive(false);
        //开机状态判断是否首次加载（是否显示隐私政策）
        prop_tipstext.text = prop_tipsnub.ToString();

        // The key "istheone" holds 0 until Iknow stores 1, so on first launch the privacy popup
        // opens over the enter screen.
        istheone = PlayerPrefs.GetInt("istheone", istheone);

        if (istheone == 0)
        {
                canvas_privacy_open.SetActive(true);
            
        }
        else
        {
            canvas_enter.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //时间到
        if (gametime<0&&isover)
        {
            // Runs when gametime is negative while isover marks a live round. Clearing isover
            // first makes GameOver fire only once per round; ImgLoadSuccess sets isover again and
            // Exit clears it.
            iscountdown = false;
            countdowntext.gameObject.SetActive(false);
            isover = false;
            GameOver();
        }
        //倒计时
        if (iscountdown ==true)
        {
            // Minutes and seconds are taken before the decrement, so the text lags one tick
            // behind. At gametime 75 it shows "01：15" while gametime becomes 74. The leading "0"
            // assumes a single-digit minute, which holds for 120 seconds or less.
            int minute = gametime / 60;
            float second = gametime % 60;
            timer+=Time.deltaTime;
            if (timer>=1f)
            {
                // The text changes only on a tick, so for the first second after start it keeps
                // whatever it showed before.
                timer = 0;
                gametime--;
                countdowntext.text = "0"+minute.ToString()+"："+string.Format("{00:00}", second);
                // When time runs out, the check at the top of the next frame calls GameOver, which
                // picks the success or game-over screen.
                if (gametime<0)
                {
                    countdowntext.gameObject.SetActive(false);
                }
            }
        }
        

        //提示框
        if (isshowtips)
        {
            tipsshowtime -= Time.deltaTime;
            if (tipsshowtime < 0)
            {
                isshowtips = false;
                tipsbox.SetActive(false);
            }
        }
        //加载条
        if (isload)
        {
            // Watchdog for image loading: if CloseLoadImg does not stop it within 5 seconds, the
            // bar is hidden, loadtime is reset and an Android message reports that loading failed.
            loadtime -= Time.deltaTime;
            slider_load.fillAmount = (5 - loadtime) / 5;
            if (loadtime < 0)
            {
                loadtime = 5;
                isload = false;
                canvas_load.SetActive(false);
                AndroidMgr.ShowAndroidMessage("加载失败，请检查网络");
            }
        }
    }
    //登录类型控制
    public void CallBackModifyLoginType(string logintypeandurl)
    {
        // Expects "type,rest": the text before the first comma is parsed as the login type, and
        // the rest becomes theURL. "0,abc" gives logintype 0 and theURL "abc". Input with no comma
        // makes Substring throw, and a non-numeric type makes int.Parse throw.
        Debug.Log("oncreater调"+logintypeandurl);
        int Pos = logintypeandurl.IndexOf(",");
        httpManager.logintype = int.Parse(logintypeandurl.Substring(0, Pos));
        httpManager.theURL = logintypeandurl.Substring(Pos + 1);
    }
    //判断是否是第一次进入游戏
    public void IsFirst()
    {
    }
    //进入游戏
    public void GameStart(int lv)
    {
        // A level is playable up to one past the best cleared. With finddifferentbestlv 4, level 5
        // starts and level 6 gets the locked message. Levels 101 and 151 pass the lock check only
        // after the last level is cleared and then get the top-level message. A gametype of 0 does
        // nothing.
        if (gametype==1)
        {
            if (lv > finddifferentbestlv+1)
            {
                AndroidMgr.ShowAndroidMessage("关卡尚未解锁");
            }
            else if(lv==101)
            {
                AndroidMgr.ShowAndroidMessage("已达到当前最高关卡");
            }
            else
            {
                // The loading bar starts before parsing, because JsonRead* ends by asking
                // ImageManager for the textures, and the load is closed later through
                // CloseLoadImg.
                LoadImg();
                canvas_gameover.SetActive(false);
                canvas_gamesuccess.SetActive(false);
            
                JsonReadFindDifferent(lv);
                nowlv = lv;
            }
        }
        else if(gametype==2)
        {
            if (lv > findthingbestlv+1)
            {
                AndroidMgr.ShowAndroidMessage("关卡尚未解锁");
            }
            else if (lv == 151)
            {
                AndroidMgr.ShowAndroidMessage("已达到当前最高关卡");
            }
            else
            {
                LoadImg();
                canvas_gameover.SetActive(false);
                canvas_gamesuccess.SetActive(false);
                JsonReadFindThing(lv);
                nowlv = lv;
            }
            
        }
    }
    //读取json文件（找不同）
    public void JsonReadFindDifferent(int lv)
    {
        // Reads Resources/FindDifferent/a{lv}, for example "FindDifferent/a7" for level 7. A
        // missing asset leaves Resources.Load null, and reading .text then throws. The JSON
        // carries an integer pointnub and a buttoninfo array whose entries hold buttonpos, a
        // comma-separated list of integers.
        file_name = "FindDifferent/"+"a"+lv.ToString();
        var jsonText = Resources.Load<TextAsset>(file_name).text;
        Debug.Log(jsonText);
        JObject jsonInfo = (JObject)JsonConvert.DeserializeObject(jsonText);
        //界面上的按钮数量
        pointnub = int.Parse(jsonInfo["pointnub"].ToString());
        Debug.Log("总按钮" + pointnub);
        //按钮的位置信息
        JArray PositionInfo = JArray.Parse(jsonInfo["buttoninfo"].ToString());
        // Each buttoninfo entry is one target the player must find, and each number in its
        // buttonpos is one clickable small button of that target.
        for (int i = 0; i < PositionInfo.Count; i++)
        {
            JObject position = JObject.Parse(PositionInfo[i].ToString());
            buttonpos =position["buttonpos"].ToString();
            string[] PosAll = buttonpos.Split(',');
           

            //按钮个数
            if (i == 0)
            {
                // This builds the running totals described on buttonnub: entry 0 is 0 and each
                // later entry adds this target's button count.
                buttonnub[i] = 0;
                buttonnub[i + 1] = PosAll.Length;
            }
            else
            {
                buttonnub[i + 1] = PosAll.Length + buttonnub[i];
            }
            //找大按钮的最大值和最小值
           
            bool isfirst = false;
            int Array_i = 0;
            buttonmax = 0;
            buttonmin = 0;
            int[] MaxMix = new int[buttonnub[i + 1] - buttonnub[i]];
            for (int lvt = buttonnub[i]; lvt < buttonnub[i + 1]; lvt++)
            {
                MaxMix[Array_i] = int.Parse(PosAll[Array_i]);
                thepos[lvt] = int.Parse(PosAll[Array_i]);
                // Each small button is created with its global index. JudgeButton later maps a
                // click on that index back to its target through buttonnub.
                buttoncontrol.InstanceButton(lvt, thepos[lvt]);
                Array_i++;

                // The first value seeds both max and min, so the zero reset above cannot win for
                // targets whose positions are all above or all below 0. Positions "12,5,9" give
                // max 12 and min 5.
                if (isfirst==false)
                {
                    isfirst = true;
                     buttonmax = thepos[lvt];
                     buttonmin = thepos[lvt];
                }
                if (buttonmax< thepos[lvt])
                {
                    buttonmax = thepos[lvt];
                }
                if (buttonmin > thepos[lvt])
                {
                    buttonmin = thepos[lvt];
                }
            }
            
            for (int j = 0; j < MaxMix.Length - 1; j++)
            {
                for (int k = 0; k < MaxMix.Length - 1 - j; k++)
                {
                    if (MaxMix[k] > MaxMix[k + 1])
                    {
                        int x = MaxMix[k + 1];
                        MaxMix[k + 1] = MaxMix[k];
                        MaxMix[k] = x;
                    }
                }
            }
            // Called once per target with its index and position range.
            buttoncontrol.CountCenter(i ,buttonmax, buttonmin);
            
        }
        // Mode 1 selects the difference pictures. pointnub comes straight from the JSON and is
        // assumed to equal the buttoninfo count, since JudgeButton reads buttonnub ranges for
        // indices below pointnub.
        imageManager.ShowNativeTexture(lv,1,pointnub);
    }

    //读取json文件（找物品）
    public void JsonReadFindThing(int lv)
    {
        // Same parsing as JsonReadFindDifferent, but it reads Resources/FindThing/b{lv} and
        // finishes with mode 2 in ShowNativeTexture.
        file_name = "FindThing/" + "b" + lv.ToString();
        var jsonText = Resources.Load<TextAsset>(file_name).text;
        Debug.Log(jsonText);
        //获取json文件后，将文件转换json格式，然后对文件中的信息进行获取
        JObject jsonInfo = (JObject)JsonConvert .DeserializeObject(jsonText);
        pointnub = int.Parse(jsonInfo["pointnub"].ToString());
        Debug.Log(pointnub);
        JArray PositionInfo = JArray.Parse(jsonInfo["buttoninfo"].ToString());
        for (int i = 0; i < PositionInfo.Count; i++)
        {
            JObject position = JObject.Parse(PositionInfo[i].ToString());
           buttonpos =position["buttonpos"].ToString();
            string[] PosAll = buttonpos.Split(',');
            Debug.Log("大按钮下的小按钮个数" + PosAll.Length);
            //按钮个数
            if (i == 0)
            {
                buttonnub[i] = 0;
                buttonnub[i + 1] = PosAll.Length;
            }
            else
            {
                buttonnub[i + 1] = PosAll.Length + buttonnub[i];
            }
            //找大按钮的最大值和最小值
            bool isfirst = false;
            int Array_i = 0;
            buttonmax = 0;
            buttonmin = 0;
            int[] MaxMix = new int[buttonnub[i + 1] - buttonnub[i]];
            for (int lvt = buttonnub[i]; lvt < buttonnub[i + 1]; lvt++)
            {
                MaxMix[Array_i] = int.Parse(PosAll[Array_i]);
                thepos[lvt] = int.Parse(PosAll[Array_i]);
                buttoncontrol.InstanceButton(lvt, thepos[lvt]);
                Array_i++;

                if (isfirst == false)
                {
                    isfirst = true;
                    buttonmax = thepos[lvt];
                    buttonmin = thepos[lvt];
                }
                if (buttonmax < thepos[lvt])
                {
                    buttonmax = thepos[lvt];
                }
                if (buttonmin > thepos[lvt])
                {
                    buttonmin = thepos[lvt];
                }
            }
            
            for (int j = 0; j < MaxMix.Length - 1; j++)
            {
                for (int k = 0; k < MaxMix.Length - 1 - j; k++)
                {
                    if (MaxMix[k] > MaxMix[k + 1])
                    {
                        int x = MaxMix[k + 1];
                        MaxMix[k + 1] = MaxMix[k];
                        MaxMix[k] = x;
                    }
                }
            }
            buttoncontrol.CountCenter(i, buttonmax, buttonmin);
            
        }
        imageManager.ShowNativeTexture(lv, 2, pointnub);
    }
    //实例化实物
    public void UpdateThingImage(int lv)
    {
        // Creates one prefab copy per point under thingparent. Assigning transform.parent keeps
        // each copy's world position.
        for (int i = 0; i < pointnub; i++)
        {
            //               图片预制件
            thingimage[i] = Instantiate(thingprefab);
            //                          实例化父物体对象
            thingimage[i].transform.parent = thingparent.transform;

            // Texture names start at suffix 3, so level 4, point 0 loads "d4-3". A missing texture
            // leaves the RawImage without a texture.
            image_thing[i] = "d"+lv.ToString()+"-"+ (i + 3).ToString();
            Texture2D thetexture = (Texture2D)Resources.Load(image_thing[i]);
            thingimage[i].GetComponent<RawImage>().texture = thetexture;
        }
    }
    //销毁实物
    public void DestroyThing()
    {
        // Destroys the copies made by UpdateThingImage, so pointnub must not change between the
        // two calls.
        for (int i = 0; i < pointnub; i++)
        {
            Destroy(thingimage[i]);
        }
    }
    //道具更新
    public void UpdateProp()
    {
        // The displayed prop counts come from HttpManager, prop1 for tips and prop2 for added
        // time.
        prop_tipstext.text = httpManager.prop1.ToString();
        prop_addtimetext.text = httpManager.prop2.ToString();
    }
    //判断玩家点击的按钮是否是游戏中的按钮
    public void JudgeButton(int nub)
    {
        
        Debug.Log("判断按钮");
        // nub is the global small-button index. Ranges do not overlap, so at most one target
        // matches: with buttonnub 0, 2, 5, nub 3 matches target 1.
        for (int i = 0; i < pointnub; i++)
        {
            if (nub>= buttonnub[i]&&nub< buttonnub[i + 1])
            {
                isRight = true;
                // A click on a target already found still sets isRight, so it is neither scored
                // nor penalised.
                if (buttonclick[i]==false)
                {
                    
                    if (source)
                    {
                        soundManager.Audio_Find();
                    }
                    buttonclick[i] = true;
                    buttoncontrol.RightShow(i);
                    AddScore();

                    if (gametype==2)
                    {
                        imageManager.FindThingShow(i);
                    }
                }
                
            }
            
        }
        // A click inside no target's range costs time. isRight is reset afterwards so the next
        // click starts from false.
        if (isRight==false)
        {
            DeductTime();
        }
        else
        {
            isRight = false;
        }
    }
    //加分
    public void AddScore()
    {
        Debug.Log("加分");
        // Reaching pointnub finds ends the round at once through GameSuccess, before any timeout.
        score++;
        scoretext.text = string.Format("已找出"+score.ToString()+"/"+pointnub.ToString());
        if (score==pointnub)
        {
            GameSuccess();
        }
    }
    //扣时间
    public void DeductTime()
    {
        // Penalties apply only while the round is unfinished. Each costs 20 seconds and can drive
        // gametime below zero; from 10 seconds a miss leaves -10, and Update ends the round on the
        // next frame.
        if (score<pointnub)
        {
            if (source)
            {
                soundManager.Audio_Error();
            }
            
            Debug.Log("扣时间");
            
            gametime -=20;
            downtime.text = "-20s";
            StartCoroutine(TimeChange());
        }
        
    }
    //切换关卡后点击状态清零
    public void UpdateButtonStatue()
    {
        // Clears all 10 flags whatever pointnub is, so no found state carries over from the
        // previous level.
        for (int i = 0; i < 10; i++)
        {
            buttonclick[i] = false;
        }
    }
    IEnumerator TimeChange()
    {
        // Shows the "-20s" or "+20s" label for half a second. If a second call starts within that
        // time, the first one hides the label early.
        downtime.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        downtime.gameObject.SetActive(false);
    }
    public void ShowTips()
    {
        // Uses one tip prop, reports it through UserDaoJu and highlights a target not yet found.
        // When every point is found, nothing happens even if props remain.
        if (httpManager.prop1 > 0&&score<pointnub)
        {
            if (source)
            {
                soundManager.Audio_Tips();
            }
            
            httpManager.prop1--;
            prop_tipstext.text = httpManager.prop1.ToString();
            httpManager.UserDaoJu();
            // The loop picks the lowest-index target that is not found, and the break limits each
            // tip to one target.
            for (int i = 0; i < pointnub; i++)
            {
                if (buttonclick[i] == false)
                {
                    buttoncontrol.TipsShow(i);
                    Debug.Log("提示" + i);
                    break;
                }
            }
        }
        else if(httpManager.prop1 ==0)
        {
            // With no tips left, a request of type 1 goes to ModifyDaoJu instead.
            httpManager.prop_type = 1;
            httpManager.ModifyDaoJu();
        }
    }
    public void AddTime()
    {
        // Uses one add-time prop, reports it through UserDaoJu and adds 20 seconds. With no props
        // left, ModifyDaoJu is called with prop_type 2.
        if (httpManager.prop2 > 0&&score<3)
        {
            if (source)
            {
                soundManager.Audio_Addtime();
            }
            
            httpManager.prop2--;
            prop_addtimetext.text = httpManager.prop2.ToString();
            httpManager.UserDaoJu();
            gametime += 20;
            downtime.text = "+20s";
            StartCoroutine(TimeChange());
        }
        else if (httpManager.prop2 == 0)
        {
            httpManager.prop_type = 2;
            httpManager.ModifyDaoJu();
        }
    }
    //游戏失败
    public void GameOver()
    {
        soundManager.Audio_StopBGM();
        // A timeout still counts as success when at most two points are missing. With pointnub 5,
        // a score of 3 gives a 1-star success, and a score of 2 loses.
        if (score>=pointnub-2)
        {
            StartCoroutine(DelayGameSuccess());
        }
        else
        {
            StartCoroutine(DelayGameLose());
        }
        
    }
    //游戏胜利
    public void GameSuccess()
    {
        soundManager.Audio_StopBGM();
        // The countdown stops before the 1.5-second delay, so gametime cannot run out and start
        // GameOver while the success screen waits.
        iscountdown = false;
        countdowntext.gameObject.SetActive(false);
        StartCoroutine(DelayGameSuccess());
        
    }
    //延迟启动游戏成功
    IEnumerator DelayGameSuccess()
    {
        // The delay lets the last find register before the game buttons and objects are removed.
        yield return new WaitForSeconds(1.5f);
        buttoncontrol.DestroyButtonBig();
        soundManager.Audio_Success();
        if (gametype == 1)
        {
            canvas_game_finddifferent.SetActive(false);
        }
        else if (gametype == 2)
        {
            canvas_game_findthing.SetActive(false);
           imageManager.DestoryThing(pointnub);
        }
        // Children 3, 4 and 5 of gameoverscore are switched on as first, second and third star.
        canvas_gamesuccess.SetActive(true);
        //判断分值 显示星星
        if (score == pointnub)
        {
            gameoverscore.transform.GetChild(3).gameObject.SetActive(true);
            gameoverscore.transform.GetChild(4).gameObject.SetActive(true);
            gameoverscore.transform.GetChild(5).gameObject.SetActive(true);
            starlv = 3;
        }
        else if(score==pointnub-1)
        {
            gameoverscore.transform.GetChild(3).gameObject.SetActive(true);
            gameoverscore.transform.GetChild(4).gameObject.SetActive(true);
            gameoverscore.transform.GetChild(5).gameObject.SetActive(false);
            starlv = 2;
        }
        else if(score == pointnub-2)
        {
            gameoverscore.transform.GetChild(3).gameObject.SetActive(true);
            gameoverscore.transform.GetChild(4).gameObject.SetActive(false);
            gameoverscore.transform.GetChild(5).gameObject.SetActive(false);
            starlv = 1;
        }
        //判断是否需要解锁更高关卡
        levelmanager.UpdateStar(nowlv, starlv);
        if (gametype==1)
        {
            finddifferentbestlv = Math.Max(finddifferentbestlv, nowlv);
            // ptype maps the other way from gametype: differences report 2 and objects report 1.
            httpManager.ptype = 2;
        }
        else if(gametype==2)
        {
            findthingbestlv = Math.Max(findthingbestlv, nowlv);
            httpManager.ptype = 1;
        }
        
        // The result goes to the server after the local best level is updated.
        httpManager.UpdateGuanKa(nowlv, starlv, score);
    }
    //延迟启动游戏失败
    IEnumerator DelayGameLose()
    {
        // A loss waits 1 second, sends nothing to the server and leaves the best levels as they
        // were.
        yield return new WaitForSeconds(1f);
        buttoncontrol.DestroyButtonBig();
        soundManager.Audio_Lose();
        if (gametype == 1)
        {
            canvas_game_finddifferent.SetActive(false);
        }
        else if (gametype == 2)
        {
            canvas_game_findthing.SetActive(false);
            imageManager.DestoryThing(pointnub);
        }
        canvas_gameover.SetActive(true);
    }

    //再来一局
    public void Next()
    {
        // Goes through GameStart, so the lock and top-level checks still apply. After clearing
        // level 100 in differences, level 101 only shows the top-level message.
        GameStart(nowlv+1);
    }
    public void Again()
    {
        // Replays the same level with a fresh parse, load and reset through GameStart.
        GameStart(nowlv);
    }
    //回到当前页面
    public void BackLevel()
    {
        if (music)
        {
            //背景音乐
            soundManager.Audio_BGM();
        }
        canvas_gameover.SetActive(false);
        canvas_gamesuccess.SetActive(false);
        if (gametype == 1)
        {
            canvas_level_finddifferent.SetActive(true);
        }
        else if (gametype == 2)
        {
            canvas_level_findthing.SetActive(true);
        }
       
        
    }
    //退出
    public void ExitGame()
    {
        canvas_isexit.SetActive(true);
    }
    //确定退出
    public void Exit()
    {
        //，播放背景音乐
        if (music)
        {
            // Stopping first makes sure the game music is swapped for the menu music, not layered
            // with it.
            soundManager.Audio_StopBGM();
            soundManager.Audio_BGM();
        }
        
        //离开关卡，停止倒计时
        iscountdown = false;
        // Clearing isover as well keeps Update from calling GameOver after the player has left,
        // even if gametime is already negative.
        isover = false;
        canvas_game_finddifferent.SetActive(false);
        canvas_game_findthing.SetActive(false);
        canvas_isexit.SetActive(false);
        // Buttons and, in object mode, the object images are removed here because no success or
        // loss screen will do it.
        buttoncontrol.DestroyButtonBig();
        if (gametype == 1)
        {
            canvas_level_finddifferent.SetActive(true);
        }
        else if (gametype == 2)
        {
            canvas_level_findthing.SetActive(true);
            imageManager.DestoryThing(pointnub);
        }
    }
    //取消退出
    public void NotExit()
    {
        canvas_isexit.SetActive(false);
    }
    //加载界面开关
    public void Loading()
    {
        canvas_loading.SetActive(true);
    }
    public void CloseLoading()
    {
        canvas_loading.SetActive(false);
    }
    /*---------------------------------------------------------------------------------*/
    public void ToLogin()
    {
        Debug.Log(ison);
        if (ison)
        {
            httpManager.WXLogin();
        }
        else
        {
            AndroidMgr.ShowAndroidMessage("同意协议后才能登录");
        }
    }
    public void LoginSuccess()
    {
        canvas_login.SetActive(false);
        canvas_enter.SetActive(false);
        canvas_home.SetActive(true);
    }
    //退出当前账号
    public void Quit()
    {
        canvas_home.SetActive(false);
        canvas_setup.SetActive(false);
        canvas_login.SetActive(true);
    }
    //登录
    public void Login()
    {
        httpManager.account = account_login.text;
        httpManager.password = password_login.text;
        httpManager.Login();
    }
    
    //去登录界面
    public void RegisterToLogin()
    {
        canvas_login.gameObject.SetActive(true);
        canvas_register.gameObject.SetActive(false);
    }
    //去注册界面
    public void LoginToRegister()
    {
        canvas_login.gameObject.SetActive(false);
        canvas_register.gameObject.SetActive(true);
    }
    //注册成功
    public void RegisterSuccess()
    {
        account_login.text = httpManager.account;
        password_login.text = httpManager.password;

        canvas_register.gameObject.SetActive(false);
        canvas_login.gameObject.SetActive(true);
    }
    //注册
    public void Register()
    {
        httpManager.thenickname = account_register.text;
        httpManager.username=account_register.text;
        httpManager.password=password_register.text;
        httpManager.passwordagain = passwordagain_register.text;
        httpManager.email=email_register.text;
        httpManager.Register();
    }
    //我的钱包
    public void ToWallet()
    {
        canvas_mywallet.SetActive(true);
    }
    public void CloseWallet()
    {
        canvas_mywallet.SetActive(false);
    }
    //点击提现
    public void ToWithdrawal()
    {
        canvas_withdrawal.SetActive(true);
    }
    public void CloseWithdrawal()
    {
        canvas_withdrawal.SetActive(false);
    }
    //点击气泡广告
    public void ToBubble()
    {
        canvas_bubblead.SetActive(true);
    }
    //广告看完了
    public void BubbleAD()
    {
        AndroidMgr.ShowAndroidMessage("当前无广告");
    }
    public void CloseBubble()
    {
        canvas_bubblead.SetActive(false);
    }
    //广告看完领取按钮被点击
    public void GetBubble()
    {
        canvas_bubblead.SetActive(false);
        canvas_getbubbleredpaper.SetActive(true);
    }
    public void CloseGetBubble()
    {
        canvas_getbubbleredpaper.SetActive(false);
        redPaperManager.CloseReward();
    }
    //选择找不同
    public void ToLevelFindDifferent()
    {
        gametype = 1;
        canvas_home.SetActive(false);
        canvas_level_finddifferent.SetActive(true);
    }
    //选择找东西
    public void ToLevelFindThing()
    {
        gametype = 2;
        canvas_home.SetActive(false);
        canvas_level_findthing.SetActive(true);
    }
    //关卡上翻
    public void PageUp()
    {
        //      找不同       
        if (gametype == 1)
        {
            // Difference levels have 4 pages and object levels have 6. Each page counter stays
            // within 1 to its maximum, and any gametype other than 1 uses the object pages.
            if (different_page > 1)
            {
                different_page--;
                leveldifferentpage.text = string.Format("{0}/4", different_page);
                levelmanager.PageUp(different_page);
            }
            
        }
        else
        {
            if (thing_page > 1)
            {
                thing_page--;
                levelthingpage.text = string.Format("{0}/6", thing_page);
                levelmanager.PageUp(thing_page);
            }
        }
    }
    //关卡下翻
    public void PageDown()
    {
        //         找不同       
        if (gametype == 1)
        {
            // Pages only move forward while below the page count, so the counter never exceeds 4
            // or 6.
            if (different_page < 4)
            {
                different_page++;
                leveldifferentpage.text = string.Format("{0}/4", different_page);
                levelmanager.PageDown(different_page);
            }
        }
        else
        {
            if (thing_page < 6)
            {
                thing_page++;
                levelthingpage.text = string.Format("{0}/6", thing_page);
                levelmanager.PageDown(thing_page);
            }
        }
    }
    public void BackHome()
    {
        canvas_home.SetActive(true);
        canvas_level_finddifferent.SetActive(false);
        canvas_level_findthing.SetActive(false);
        canvas_setup.SetActive(false);
    }
    //展示排行榜
    public void Rank()
    {
        
        // The canvas opens before the data is requested. UpdateRank_Different and UpdateRank_Thing
        // fill the rows from HttpManager's arrays.
        canvas_rank.SetActive(true);
        httpManager.UpdateRank();
    }
    //更新排行榜
    public void UpdateRank_Different()
    {
        // Row i is child i of the list container. In each row, child 1 is the avatar, child 2 the
        // nickname, child 3 an element to show and child 4 the star amount. The hierarchy must
        // have at least ranknub_different rows.
        for (int i = 0; i < httpManager.ranknub_different; i++)
        {
            StartCoroutine(GetRankHead(httpManager.imgurl_rank_different[i], i ,1));
            canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = httpManager.nickname_rank_different[i];
            canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(4).GetComponent<Text>().text = httpManager.staramount_rank_different[i].ToString();
            canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(3).gameObject.SetActive(true);
        }
        text_myrank_different.text = string.Format("当前排名：{0}", httpManager.currentrank_different);
    }
    public void UpdateRank_Thing()
    {
        // Same row layout as the difference list, filled from the object-mode arrays and counts.
        for (int i = 0; i < httpManager.ranknub_thing; i++)
        {
            StartCoroutine(GetRankHead(httpManager.imgurl_rank_thing[i], i , 2));
            canvas_rank_thing.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = httpManager.nickname_rank_thing[i];
            canvas_rank_thing.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(4).GetComponent<Text>().text = httpManager.staramount_rank_thing[i].ToString();
            canvas_rank_thing.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(3).gameObject.SetActive(true);
        }
        text_myrank_thing.text = string.Format("当前排名：{0}", httpManager.currentrank_thing);
    }
    //获取排行榜头像
    IEnumerator GetRankHead(string url,int nub,int ranktype)
    {
        // One coroutine runs per row, so avatars appear in whatever order their downloads finish.
        // ranktype 1 targets the difference list and 2 the object list.
        WWW images = new WWW(url);
        yield return images;  //下载              
        // After the yield the download has ended, successfully or not, so isDone holds once the
        // coroutine resumes here.
        if (images.isDone)
        {           
            Debug.Log(images.text);
            switch(ranktype)
            {
                case 1:
                    canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(nub).GetChild(1).gameObject.SetActive(true);
                    canvas_rank_different.transform.GetChild(0).GetChild(0).GetChild(nub).GetChild(1).GetComponent<RawImage>().texture = images.texture;
                    break;
                case 2:
                    canvas_rank_thing.transform.GetChild(0).GetChild(0).GetChild(nub).GetChild(1).gameObject.SetActive(true);
                    canvas_rank_thing.transform.GetChild(0).GetChild(0).GetChild(nub).GetChild(1).GetComponent<RawImage>().texture = images.texture;
                    break;
            }
            images.Dispose();
        }
    }
    //关闭排行榜
    public void CloseRank()
    {
        canvas_rank.SetActive(false);
    }
    //排行榜 找不同
    public void Rank_different()
    {
        // The two tab methods show one ranking list and its own-rank text and hide the other pair.
        canvas_rank_different.SetActive(true);
        canvas_rank_thing.SetActive(false);
        text_myrank_different.gameObject.SetActive(true);
        text_myrank_thing.gameObject.SetActive(false);
    }
    //排行榜 寻找东西
    public void Rank_thing()
    {
        canvas_rank_different.SetActive(false);
        canvas_rank_thing.SetActive(true);
        text_myrank_different.gameObject.SetActive(false);
        text_myrank_thing.gameObject.SetActive(true);
    }
    //去设置界面
    public void SetUp()
    {
        canvas_setup.SetActive(true);
    }
    //去隐私条款界面
    public void Privacy()
    {
        // privacyagreed and useragreementagreed record that the page was already accepted once,
        // so later visits do not require agreeing again.
        if (privacyagreed == 0)
        {
            // Before the first agreement, the shared checkbox state is cleared so the page cannot
            // be closed without ticking it again.
            cantonext = false;
        }
        canvas_setup.SetActive(false);
        canvas_privacy.SetActive(true);
    }
    //去用户协议界面
    public void UserAgreement()
    {
        if (useragreementagreed == 0)
        {
            cantonext = false;
        }
        
        canvas_setup.SetActive(false);
        canvas_useragreement.SetActive(true);
    }
    //关闭隐私条款
    public void ClosePrivacyClause()
    {
        if (cantonext)
        {
            // Agreement is kept only in memory, so it is required again after each launch.
            privacyagreed = 1;
            canvas_setup.gameObject.SetActive(true);
            canvas_privacy.gameObject.SetActive(false);
        }
        else
        {
            AndroidMgr.ShowAndroidMessage("同意协议后才能继续使用");
        }
    }
    //关闭用户协议
    public void CloseUserAgreement()
    {
        if (cantonext)
        {
            useragreementagreed = 1;
            canvas_setup.gameObject.SetActive(true);
            canvas_useragreement.gameObject.SetActive(false);
        }
        else
        {
            AndroidMgr.ShowAndroidMessage("同意协议后才能继续使用");
        }
    }
    //去隐私条款界面 公开
    public void ToPrivacyclause_open()
    {
        canvas_privacy_open.SetActive(true);
    }
    //去用户协议界面 公开
    public void ToUserAgreement_open()
    {
        canvas_useragreement_open.SetActive(true);
    }
    //去关于我们
    public void AboutUs()
    {
        canvas_setup.SetActive(false);
        canvas_aboutus.SetActive(true);
    }
    //返回设置界面
    public void BackSetUp()
    {
        canvas_privacy.SetActive(false);
        canvas_useragreement.SetActive(false);
        canvas_aboutus.SetActive(false);
        canvas_setup.SetActive(true);
    }
    //点击背景音乐按钮
    public void BGM()
    {
        if (music)
        {
            // The music flag is also checked by BackLevel, Exit and ImgLoadSuccess before they
            // start any music. The button turns grey while music is off.
            music = false;
            soundManager.Audio_StopBGM();
            button_BGM.GetComponent<Image>().color = Color.grey;
        }
        else
        {
            music = true;
            soundManager.Audio_BGM();
            button_BGM.GetComponent<Image>().color = Color.white;
        }
    }
    //游戏音效
    public void Source()
    {
        if (source)
        {
            // Only the flag and tint change here. Sound effects elsewhere check source before they
            // play.
            source = false;
            button_Source.GetComponent<Image>().color = Color.grey;
        }
        else
        {
            source = true;
            button_Source.GetComponent<Image>().color = Color.white;
        }
    }
    
    //防沉迷界面打开
    public void FCM_Open(string title,string content)
    {
        Debug.Log("显示防沉迷");
        canvas_fcm.gameObject.SetActive(true);
        // Child 1 of the panel holds the title text as its child 0 and the content text as its
        // child 1.
        canvas_fcm.transform.GetChild(1).GetChild(0).GetComponent<Text>().text =title;
        canvas_fcm.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = content;
    }
    //再次提示
    public void FCM_ToOpen()
    {
        Debug.Log("再次显示防沉迷");
        canvas_fcm.gameObject.SetActive(true);
    }
    //防沉迷界面关闭
    public void FCM_Close()
    {
        //非防沉迷用户 正常使用功能
        if (httpManager.underagetype==0)
        {
                canvas_fcm.gameObject.SetActive(false);
            
        }
        //游客未成年关闭界面
        else if (httpManager.underagetype == 1&&httpManager.logintype==1)
        {
                canvas_fcm.gameObject.SetActive(false);
        }
        //未成年人关闭游戏
        else if (httpManager.underagetype == 1 && httpManager.logintype == 0)
        {
            // Quitting ends the app. A combination that none of the three branches matches leaves
            // the panel open.
            Application.Quit();
        }
    }

    //同意协议勾选框
    public void Agree(bool agree)
    {
        // Shared by the privacy, user-agreement and first-launch popups, so a tick given on one
        // page still counts on the next unless that page clears it.
        cantonext = agree;
    }
    //登录页同意协议勾选框
    public void AgreeLogin(bool agree)
    {
        // Set from the login checkbox and read by ToLogin.
        ison = agree;
    }

    //知道了按钮
    public void Iknow()
    {
        if (cantonext)
        {
            // On first launch, one press with the box ticked moves from the privacy popup to the
            // user-agreement popup, clears the tick and stores istheone 1. A second ticked press
            // then closes both popups, so the box has to be ticked twice.
            if (istheone == 0)
            {
                canvas_privacy_open.SetActive(false);
                canvas_useragreement_open.SetActive(true);
                cantonext = false;
                istheone = 1;
                PlayerPrefs.SetInt("istheone", istheone);
            }
            else
            {
                canvas_privacy_open.SetActive(false);
                canvas_useragreement_open.SetActive(false);
            }
        }
        else
        {
            AndroidMgr.ShowAndroidMessage("同意协议才可继续使用");
        }
    }
    
    //提示框中文字
    public void TipsBox(string tips)
    {
        isshowtips = true;
        // The box stays up for one second. A new call replaces the text and restarts the second.
        tipsshowtime = 1f;
        tipsbox.SetActive(true);
        tipsbox.transform.GetChild(1).GetComponent<Text>().text = tips;
    }
    //更新用户基本信息
    public void UpdateUserBasic()
    {
        // The nickname shows at once, and the avatar follows when its download finishes.
        nickname.text = httpManager.nickname;
        StartCoroutine(GetHead(httpManager.headimgurl));
    }
    
    IEnumerator GetHead(string url)
    {
        WWW images = new WWW(url);
        yield return images;  //下载

        // The head image is only shown once a texture has arrived, so it stays hidden until the
        // first download completes.
        if (images.isDone)
        {
            Debug.Log("用户头像" + images.text);
            head.gameObject.SetActive(true);
            head.texture = images.texture; 
            images.Dispose();
        }
    }

    //加载加载进度条
    public void LoadImg()
    {
        Debug.Log("加载资源");
        // loadtime is not reset here. CloseLoadImg and the timeout in Update both set it back to
        // 5, so each run starts from a full 5 seconds.
        isload = true;
        canvas_load.SetActive(true);
    }
    //加载进度条关闭
    public void CloseLoadImg(int lv)
    {
        Debug.Log("加载资源成功");
        // Filling the bar and clearing isload stops the watchdog before it can report a failure.
        slider_load.fillAmount = 1;
        isload = false;
        loadtime = 5;
        StartCoroutine(CloseLoad(lv));
      
    }
    IEnumerator CloseLoad(int lv)
    {
        // The 0.3-second pause keeps the full bar visible before the level screen replaces it.
        yield return new WaitForSeconds(0.3f);
        canvas_load.SetActive(false);
        
        // Round state is reset before the game canvas is shown, so the first frame shows the new
        // score text.
        ImgLoadSuccess(lv);
        //判断当前游戏类型
        if (gametype == 1)
        {
            canvas_level_finddifferent.SetActive(false);
            canvas_game_finddifferent.SetActive(true);
        }
        else if (gametype == 2)
        {
            canvas_level_findthing.SetActive(false);
            canvas_game_findthing.SetActive(true);
        }
    }
    //图片加载出完成
    public void ImgLoadSuccess(int lv)
    {
        // isover is set at once, so even during the level-1 guide a run of penalties below zero
        // would end the round.
        isover = true;
        score = 0;
        gametime = 120;
        scoretext.text = string.Format("已找出"+score.ToString()+"/"+pointnub.ToString());
        // Level 1 starts the guide instead of the countdown, and OpenCountDown starts the clock
        // afterwards.
        if (lv != 1)
        {
            iscountdown = true;
            countdowntext.gameObject.SetActive(true);
        }
        else if (lv == 1)
        {
            if (gametype == 1)
            {
                guideManager.GuideFindDifferent();
            }
            else if (gametype == 2)
            {
                guideManager.GuideFindThing();
            }
        }
        prop_tipsnub = 2;
        prop_addtimenub = 2;
        UpdateProp();
        // Found flags are cleared after JsonRead* has built the new buttons and before any click
        // can arrive.
        UpdateButtonStatue();
        //播放背景音乐
        if (music)
        {
            soundManager.Audio_StopBGM();
            soundManager.Audio_BGMGame();
        }

    }
    //指引结束后开启倒计时
    public void OpenCountDown()
    {
        // gametime is set to 120 again, so any penalty taken during the guide is wiped out before
        // the clock starts.
        iscountdown = true;
        countdowntext.gameObject.SetActive(true);
        gametime = 120;
    }
}
