/*
 * Tracks on-screen progress markers for the two level types and tells GameManager when a level is
 * won. In the finddifferent mode, AddFindDifferentScore turns on a marker for the given count and
 * calls GameSuccess at 5. In the findthing mode, UpdateFindThingScore creates differentpoint
 * markers, DeleteFindThing removes one by index, and JudgeFindEveryThing calls GameSuccess when
 * the count is exactly 5.
 */
using UnityEngine;
using UnityEngine.UI;


//积分，计算玩家的分数，达到一定分数时，游戏关卡结束，游戏成功

public class ScoreManager : MonoBehaviour
{

    /// <summary>
    /// Found in Start on the object tagged GameManager. Both success paths call its GameSuccess.
    /// </summary>
    GameManager gameManager;

    //找不同
    public int differentpoint;
    /// <summary>
    /// Five slots, one per score step; AddFindDifferentScore reads indices 0–4.
    /// </summary>
    private GameObject[] finddifferentscoreimage = new GameObject[5];
    public GameObject finddifferentscoreprefab;

    //找东西
    public GameObject findthingtop;
    private GameObject[] findthingscoreimage = new GameObject[5];
    public GameObject findthingscoreprefab;


    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    //找不同
    public void DeleteFindDifferentScore()
    {
        for (int i = 0; i < differentpoint; i++)
        {
            Destroy(finddifferentscoreimage[i]);
        }
    }

    /// <summary>
    /// 每找到一个不相同的地方显示一个分数图片
    /// </summary>
    public void AddFindDifferentScore(int score)
    {
        // score is a 1-based count, so score n switches on child 0 of index n - 1. Any other value
        // does nothing.
        switch(score)
        {
            case 1:
                finddifferentscoreimage[0].transform.GetChild(0).gameObject.SetActive(true);
                break;
            case 2:
                finddifferentscoreimage[1].transform.GetChild(0).gameObject.SetActive(true);
                break;
            case 3:
                finddifferentscoreimage[2].transform.GetChild(0).gameObject.SetActive(true);
                break;
            case 4:
                finddifferentscoreimage[3].transform.GetChild(0).gameObject.SetActive(true);
                break;
            case 5:
                finddifferentscoreimage[4].transform.GetChild(0).gameObject.SetActive(true);
                gameManager.GameSuccess();
                break;
        }
    }




    /// <summary>
    /// 找东西
    /// </summary>
    public void UpdateFindThingScore()
    {
        // differentpoint must be at most 5, the array length. The labels are 0-based, so the first
        // marker reads "0".
        for (int i = 0; i < differentpoint; i++)
        {
            findthingscoreimage[i] = Instantiate(findthingscoreprefab, transform.position, Quaternion.identity);
            findthingscoreimage[i].transform.parent = findthingtop.transform;

            findthingscoreimage[i].transform.GetChild(0).GetComponent<Text>().text = i.ToString();
        }
    }


    //当玩家找到一个东西的时候，删除那个东西，
    public void DeleteFindThing(int thingnub)
    {
        // thingnub is a 0-based index into the markers that UpdateFindThingScore created.
        Destroy(findthingscoreimage[thingnub]);
    }

    //当玩家找到东西时判断玩家找到了几个东西，找到五个则游戏成功
    public void JudgeFindEveryThing(int score)
    {
        // Only exactly 5 wins; the caller passes in its running count.
        if (score == 5)
        {
            gameManager.GameSuccess();
        }
    }

    /// <summary>
    /// Removes the same differentpoint markers that UpdateFindThingScore created.
    /// </summary>
    public void DeleteAllThing()
    {
        for (int i = 0; i < differentpoint; i++)
        {
            Destroy(findthingscoreimage[i]);
        }
    }
}
