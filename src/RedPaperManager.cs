/*
 * Keeps the red-packet coupon display and the withdrawal picker in step with HttpManager.
 * GetRedPaper adds a reward to httpManager.redtips, reveals digit children for the reward's ones
 * and tens, and refreshes every balance label. CloseReward hides those same digits, using the
 * values that GetRedPaper stored. The M methods move a red highlight between children of
 * withdrawalbuttonall and set the index that Withdrawal reads. UpdateRecord rebuilds the history
 * rows from HttpManager's parallel record arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedPaperManager : MonoBehaviour
{
    /// <summary>
    /// Looked up in Start. Every other method reads or writes its fields, so none of them should be
    /// called before Start.
    /// </summary>
    HttpManager httpManager;
    public Text redpaper_home, redpaper_levelfindthing, redpaper_levelfinddifferent, redpaper_mywallet, money;
    /// <summary>
    /// Each holds digit children indexed from 0. GetRedPaper shows the child whose index equals the
    /// digit's value.
    /// </summary>
    public GameObject single, ten;

    /// <summary>
    /// Its children 0–8 are the withdrawal options. The private withdrawal field is the index of
    /// the option tinted red.
    /// </summary>
    public GameObject withdrawalbuttonall;

    //提现按钮
    private int singledigit, tendigit,withdrawal;

    //记录
    GameObject[] therecord = new GameObject[100];
    public GameObject record_prefab;
    public GameObject record_parent;

    // Start is called before the first frame update
    void Start()
    {
        httpManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<HttpManager>();
        // Child 0 is tinted red to match the starting index, because each M method whitens the
        // child at the old index before it moves the highlight.
        withdrawal = 0;
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.red;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //更新记录
    public void UpdateRecord()
    {
        // Each call removes the earlier rows, then instantiates a fresh row per record;
        // recordnub above 100 overflows therecord.
        for (int i = 0; i < therecord.Length; i++)
        {
            Destroy(therecord[i]);
        }
        for(int i = 0; i < httpManager.recordnub; i++)
        {
            therecord[i] = Instantiate(record_prefab);
            therecord[i].transform.parent = record_parent.transform;
            // Children 0, 1 and 2 of each row take addtime, result and price from the same index
            // i. Each HttpManager array must therefore hold at least recordnub entries.
            therecord[i].transform.GetChild(0).GetComponent<Text>().text = httpManager.record_addtime[i];
            therecord[i].transform.GetChild(1).GetComponent<Text>().text = httpManager.record_result[i];
            therecord[i].transform.GetChild(2).GetComponent<Text>().text = httpManager.record_price[i];
        }
    }



    //更新红包券
    public void UpdateRedPaperText()
    {
        redpaper_home.text = httpManager.redtips.ToString();
        redpaper_levelfinddifferent.text = httpManager.redtips.ToString();
        redpaper_levelfindthing.text = httpManager.redtips.ToString();
        // For example, a redtips of 120 yields "120红包券". The money label shows httpManager.price
        // wrapped in the same kind of prefix and suffix.
        redpaper_mywallet.text = string.Format("{0}" + "红包券", httpManager.redtips.ToString());
        money.text = string.Format("约" + "{0}" + "元", httpManager.price);
    }

    //获取奖励
    public void GetRedPaper(int reward)
    {
        httpManager.redtips += reward;
        // The reward is split into decimal digits: 37 gives singledigit 7 and tendigit 3. A reward
        // of 100 or more gives a tendigit of 10 or more, which needs ten to have more than that
        // many children.
        singledigit = reward % 10;
        tendigit = reward / 10;
        single.transform.GetChild(singledigit).gameObject.SetActive(true);
        ten.transform.GetChild(tendigit).gameObject.SetActive(true);
        UpdateRedPaperText();
    }

    //关闭奖励
    public void CloseReward()
    {
        // Hides the children chosen by the last GetRedPaper. If GetRedPaper runs twice before this
        // call, the stored digits are overwritten and the earlier ones stay visible.
        single.transform.GetChild(singledigit).gameObject.SetActive(false);
        ten.transform.GetChild(tendigit).gameObject.SetActive(false);
    }

    public void Withdrawal()
    {
        // Only indices 0, 1 and 2 set withdrawalprice, to "0.3", "0.5" and "1", and the price is
        // stored before Tixian is called. Indices 3–8 make no Tixian call. Every branch shows the
        // same Android message.
        if(withdrawal == 0)
        {
            httpManager.withdrawalprice = "0.3";
            httpManager.Tixian();
            AndroidMgr.ShowAndroidMessage("未满足提现条件");
        }
        else if (withdrawal == 1)
        {
            httpManager.withdrawalprice = "0.5";
            httpManager.Tixian();
            AndroidMgr.ShowAndroidMessage("未满足提现条件");
        }
        else if (withdrawal == 2)
        {
            httpManager.withdrawalprice = "1";
            httpManager.Tixian();
            AndroidMgr.ShowAndroidMessage("未满足提现条件");
        }
        else
        {
            AndroidMgr.ShowAndroidMessage("未满足提现条件");
        }
    }


    /// <summary>
    /// Every M method follows one pattern: whiten the current option, store the new index, then
    /// tint that option red. M3, M5, M1, M10, M30, M50, M100, M200 and M500 select indices 0 to 8,
    /// in that order.
    /// </summary>
    public void M3()
    {
        // Whitening before the index changes is what keeps exactly one option red.
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.white;
        withdrawal = 0;
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.red;
    }

    public void M5()
    {
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.white;
        withdrawal = 1;
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.red;
    }

    public void M1()
    {
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.white;
        withdrawal = 2;
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.red;
    }

    public void M10()
    {
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.white;
        withdrawal = 3;
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.red;
    }

    public void M30()
    {
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.white;
        withdrawal = 4;
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.red;
    }

    public void M50()
    {
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.white;
        withdrawal = 5;
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.red;
    }

    public void M100()
    {
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.white;
        withdrawal = 6;
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.red;
    }

    public void M200()
    {
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.white;
        withdrawal = 7;
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.red;
    }

    public void M500()
    {
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.white;
        withdrawal = 8;
        withdrawalbuttonall.transform.GetChild(withdrawal).GetComponent<Image>().color = Color.red;
    }
}
