/*
 * Builds and maintains the level-select buttons for two game types. Awake instantiates 100 buttons
 * from one prefab and 150 from another, numbers each one, and spreads them over page parents 25 at
 * a time. Start runs after Awake: it looks up GameManager and HttpManager on the object tagged
 * GameManager and leaves only the first page of each list visible. PageUp and PageDown swap the
 * visible page. UpdateStar and the two StartUpdateLevel methods switch star and status children of
 * the buttons on and off, choosing the list by gamemanager.gametype or by reading per-level star
 * values from httpManager. Every button part is reached by child index, so the prefabs' child
 * order must not change.
 */
using UnityEngine;
using UnityEngine.UI;


//关卡

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Resolved in Start. PageUp, PageDown and UpdateStar read its gametype, so they must not be
    /// called before Start has run.
    /// </summary>
    GameManager gamemanager;
    /// <summary>
    /// Resolved in Start from the same tagged object. It supplies the star arrays and the
    /// current-level indices that the StartUpdateLevel methods read.
    /// </summary>
    HttpManager httpManager;

    //不同关卡的实例化
    public GameObject button_level_finddifferent_parent1;
    /// <summary>
    /// Each of these parents receives 25 buttons in Awake: parent1 holds levels 1–25, parent2 holds
    /// 26–50, parent3 holds 51–75 and parent4 holds 76–100.
    /// </summary>
    public GameObject button_level_finddifferent_parent2;
    public GameObject button_level_finddifferent_parent3;
    public GameObject button_level_finddifferent_parent4;
    /// <summary>
    /// Awake fills indices 0–99. Index i holds the button labelled i + 1, so level lv is found at
    /// index lv - 1.
    /// </summary>
    private GameObject[] button_level_finddifferent = new GameObject[100];
    /// <summary>
    /// The prefab needs a Text on child 6 for the level number. The star methods toggle children
    /// 0–5 and 7, so the prefab's child order is fixed.
    /// </summary>
    public GameObject button_level_finddifferent_prefab;

    //找东西关卡的实例化
    public GameObject button_level_findthing_parent1;
    /// <summary>
    /// parent1 through parent6 each receive 25 buttons, covering levels 1–150. Only this list uses
    /// parent5 and parent6.
    /// </summary>
    public GameObject button_level_findthing_parent2;
    public GameObject button_level_findthing_parent3;
    public GameObject button_level_findthing_parent4;
    public GameObject button_level_findthing_parent5;
    public GameObject button_level_findthing_parent6;
    /// <summary>
    /// Awake fills all of indices 0–149, with the same index-to-level rule as the finddifferent
    /// array.
    /// </summary>
    private GameObject[] button_level_findthing = new GameObject[150];
    public GameObject button_level_findthing_prefab;

    //不同关卡的页码
    public GameObject[] different_page = new GameObject[4];
    //找东西关卡的页码
    public GameObject[] thing_page = new GameObject[6];


    void Awake()
    {
        // One loop fills both lists. While i < 100, each branch creates one button of each kind;
        // from 100 to 149, only the 150-entry list grows. The branch works out as i / 25: for
        // example, i = 30 falls in the 25–49 branch, is labelled "31" and goes under parent2.
        for(int i = 0; i < 150;i++)
        {
            if(i < 25)
            {
                button_level_finddifferent[i] = Instantiate(button_level_finddifferent_prefab);
                button_level_finddifferent[i].transform.GetChild(6).GetComponent<Text>().text = (i + 1).ToString();
                button_level_finddifferent[i].transform.parent = button_level_finddifferent_parent1.transform;

                button_level_findthing[i] = Instantiate(button_level_findthing_prefab);
                button_level_findthing[i].transform.GetChild(6).GetComponent<Text>().text = (i + 1).ToString();
                button_level_findthing[i].transform.parent = button_level_findthing_parent1.transform;
            }
            else if(i >= 25  && i < 50)
            {
                button_level_finddifferent[i] = Instantiate(button_level_finddifferent_prefab);
                button_level_finddifferent[i].transform.GetChild(6).GetComponent<Text>().text = (i + 1).ToString();
                button_level_finddifferent[i].transform.parent = button_level_finddifferent_parent2.transform;

                button_level_findthing[i] = Instantiate(button_level_findthing_prefab);
                button_level_findthing[i].transform.GetChild(6).GetComponent<Text>().text = (i + 1).ToString();
                button_level_findthing[i].transform.parent = button_level_findthing_parent2.transform;
            }
            else if(i >= 50 && i < 75)
            {
                button_level_finddifferent[i] = Instantiate(button_level_finddifferent_prefab);
                button_level_finddifferent[i].transform.GetChild(6).GetComponent<Text>().text = (i + 1).ToString();
                button_level_finddifferent[i].transform.parent = button_level_finddifferent_parent3.transform;

                button_level_findthing[i] = Instantiate(button_level_findthing_prefab);
                button_level_findthing[i].transform.GetChild(6).GetComponent<Text>().text = (i + 1).ToString();
                button_level_findthing[i].transform.parent = button_level_findthing_parent3.transform;
            }
            else if(i >= 75 && i < 100)
            {
                button_level_finddifferent[i] = Instantiate(button_level_finddifferent_prefab);
                button_level_finddifferent[i].transform.GetChild(6).GetComponent<Text>().text = (i + 1).ToString();
                button_level_finddifferent[i].transform.parent = button_level_finddifferent_parent4.transform;

                button_level_findthing[i] = Instantiate(button_level_findthing_prefab);
                button_level_findthing[i].transform.GetChild(6).GetComponent<Text>().text = (i + 1).ToString();
                button_level_findthing[i].transform.parent = button_level_findthing_parent4.transform;
            }
            else if(i >= 100 && i < 125)
            {
                // Indices 100–124 exist only in the findthing list, which is why no finddifferent
                // button is created here.
                button_level_findthing[i] = Instantiate(button_level_findthing_prefab);
                button_level_findthing[i].transform.GetChild(6).GetComponent<Text>().text = (i + 1).ToString();
                button_level_findthing[i].transform.parent = button_level_findthing_parent5.transform;
            }
            else if(i >= 125)
            {
                // Catches i from 125 to 149; the loop bound keeps i below 150.
                button_level_findthing[i] = Instantiate(button_level_findthing_prefab);
                button_level_findthing[i].transform.GetChild(6).GetComponent<Text>().text = (i + 1).ToString();
                button_level_findthing[i].transform.parent = button_level_findthing_parent6.transform;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Both components come from the one object tagged GameManager. If no object carries that
        // tag, the chained GetComponent call throws here.
        gamemanager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        httpManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<HttpManager>();

        // Only page 0 of each list stays visible. The page arrays need 4 and 6 entries, because
        // Start and the paging methods index up to 3 and 5.
        different_page[0].SetActive(true);
        different_page[1].SetActive(false);
        different_page[2].SetActive(false);
        different_page[3].SetActive(false);

        thing_page[0].SetActive(true);
        thing_page[1].SetActive(false);
        thing_page[2].SetActive(false);
        thing_page[3].SetActive(false);
        thing_page[4].SetActive(false);
        thing_page[5].SetActive(false);
    }

    /// <summary>
    /// page is the 1-based number of the page to show. The method shows index page - 1 and hides
    /// index page, which is the page after it. For example, page = 2 shows index 1 and hides index
    /// 2. Valid values are 1–3 for the 4-page list and 1–5 for the 6-page list.
    /// </summary>
    public void PageUp(int page)
    {
        // gametype 2 selects the findthing pages; any other value falls through to the
        // finddifferent pages.
        if(gamemanager.gametype == 2)
        {
            thing_page[page - 1].SetActive(true);
            thing_page[page].SetActive(false);
        }
        else
        {
            different_page[page - 1].SetActive(true);
            different_page[page].SetActive(false);
        }
    }

    /// <summary>
    /// page is again the 1-based number of the page to show. Here the method hides index page - 2,
    /// the page before it. For example, page = 2 shows index 1 and hides index 0. Valid values are
    /// 2–4 for the 4-page list and 2–6 for the 6-page list.
    /// </summary>
    public void PageDown(int page)
    {
        if(gamemanager.gametype == 2)
        {
            thing_page[page - 1].SetActive(true);
            thing_page[page - 2].SetActive(false);
        }
        else
        {
            different_page[page - 1].SetActive(true);
            different_page[page - 2].SetActive(false);
        }
        
    }

    



    //更新星星
    public void UpdateStar(int lv,int score)
    {
        //不同关卡
        if (gamemanager.gametype == 1)
        {
            // lv is 1-based, so the button is at lv - 1. gametype 1 uses this list and 2 uses the
            // findthing list; any other value changes nothing. Children 0–2 and 5 are switched on
            // for every score from 1 to 3, and children 4 and 3 add the upper stars: 3 shows both,
            // 2 shows child 4 only, 1 hides both. Scores outside 1–3 leave the button untouched.
            switch (score)
            {
                case 3:

                    button_level_finddifferent[lv - 1].transform.GetChild(5).gameObject.SetActive(true);
                    //星星
                    button_level_finddifferent[lv - 1].transform.GetChild(4).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(3).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(2).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(1).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(0).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(7).gameObject.SetActive(false);
                    // The lv < 100 guard keeps index lv inside the 100 buttons. For example, lv =
                    // 7 also hides child 7 on index 7, the button labelled 8, while lv = 100 has
                    // no next button to touch.
                    if(lv < 100)
                    {
                        button_level_finddifferent[lv].transform.GetChild(7).gameObject.SetActive(false);
                    }
                    break;
                case 2:

                    button_level_finddifferent[lv - 1].transform.GetChild(5).gameObject.SetActive(true);
                    //星星
                    button_level_finddifferent[lv - 1].transform.GetChild(4).gameObject.SetActive(true);
                    // Score 2 differs from score 3 only at this line: child 3 is hidden while
                    // child 4 stays on.
                    button_level_finddifferent[lv - 1].transform.GetChild(3).gameObject.SetActive(false);
                    button_level_finddifferent[lv - 1].transform.GetChild(2).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(1).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(0).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(7).gameObject.SetActive(false);
                    if (lv < 100)
                    {
                        button_level_finddifferent[lv].transform.GetChild(7).gameObject.SetActive(false);
                    }
                    break;
                case 1:

                    button_level_finddifferent[lv - 1].transform.GetChild(5).gameObject.SetActive(true);
                    //星星
                    button_level_finddifferent[lv - 1].transform.GetChild(4).gameObject.SetActive(false);
                    button_level_finddifferent[lv - 1].transform.GetChild(3).gameObject.SetActive(false);
                    button_level_finddifferent[lv - 1].transform.GetChild(2).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(1).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(0).gameObject.SetActive(true);
                    button_level_finddifferent[lv - 1].transform.GetChild(7).gameObject.SetActive(false);
                    if (lv < 100)
                    {
                        button_level_finddifferent[lv].transform.GetChild(7).gameObject.SetActive(false);
                    }
                    break;
            }
        }
        else if (gamemanager.gametype == 2)
        {
            // Same child pattern as the finddifferent branch. Here the last level is 150.
            switch (score)
            {
                case 3:

                    button_level_findthing[lv - 1].transform.GetChild(5).gameObject.SetActive(true);
                    //星星
                    button_level_findthing[lv - 1].transform.GetChild(4).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(3).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(2).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(1).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(0).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(7).gameObject.SetActive(false);
                    // When lv = 150 this guard skips the next button, because the array ends at
                    // index 149.
                    if (lv < 150)
                    {
                        button_level_findthing[lv].transform.GetChild(7).gameObject.SetActive(false);
                    }
                    break;
                case 2:

                    button_level_findthing[lv - 1].transform.GetChild(5).gameObject.SetActive(true);
                    //星星
                    button_level_findthing[lv - 1].transform.GetChild(4).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(3).gameObject.SetActive(false);
                    button_level_findthing[lv - 1].transform.GetChild(2).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(1).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(0).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(7).gameObject.SetActive(false);
                    if (lv < 150)
                    {
                        button_level_findthing[lv].transform.GetChild(7).gameObject.SetActive(false);
                    }
                    break;
                case 1:

                    button_level_findthing[lv - 1].transform.GetChild(5).gameObject.SetActive(true);
                    //星星
                    button_level_findthing[lv - 1].transform.GetChild(4).gameObject.SetActive(false);
                    button_level_findthing[lv - 1].transform.GetChild(3).gameObject.SetActive(false);
                    button_level_findthing[lv - 1].transform.GetChild(2).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(1).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(0).gameObject.SetActive(true);
                    button_level_findthing[lv - 1].transform.GetChild(7).gameObject.SetActive(false);
                    if (lv < 150)
                    {
                        button_level_findthing[lv].transform.GetChild(7).gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }



    //根据每个关卡的状态刷新关卡按钮，不同关卡
    public void StartUpdateLevel_Different()
    {
        // Walks all 100 buttons and reapplies each level's stars from
        // httpManager.starlv_different, which must hold at least 100 entries. Each value 1–3 uses
        // the same child pattern as UpdateStar; any other value leaves that button as it was.
        for (int i = 0; i < 100; i++)
        {
            switch(httpManager.starlv_different[i])
            {
                case 1:
                    button_level_finddifferent[i].transform.GetChild(0).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(1).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(2).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(3).gameObject.SetActive(false);
                    button_level_finddifferent[i].transform.GetChild(4).gameObject.SetActive(false);
                    button_level_finddifferent[i].transform.GetChild(5).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(7).gameObject.SetActive(false);
                    break;
                case 2:
                    button_level_finddifferent[i].transform.GetChild(0).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(1).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(2).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(3).gameObject.SetActive(false);
                    button_level_finddifferent[i].transform.GetChild(4).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(5).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(7).gameObject.SetActive(false);
                    break;
                case 3:
                    button_level_finddifferent[i].transform.GetChild(0).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(1).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(2).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(3).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(4).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(5).gameObject.SetActive(true);
                    button_level_finddifferent[i].transform.GetChild(7).gameObject.SetActive(false);
                    break;
            }
        }

        // currentlv_different is used as a 0-based index with no offset, so it must lie in 0–99.
        // For example, a value of 4 hides child 7 on the button labelled 5.
        button_level_finddifferent[httpManager.currentlv_different].transform.GetChild(7).gameObject.SetActive(false);

    }

    //根据每个关卡的状态刷新关卡按钮，找东西
    public void StartUpdateLevel_Thing()
    {

            // The same pass for the 150 findthing buttons, reading starlv_thing, which must hold
            // at least 150 entries.
            for (int j = 0; j < 150; j++)
            {
                switch (httpManager.starlv_thing[j])
                {
                    case 1:
                        button_level_findthing[j].transform.GetChild(0).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(1).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(2).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(3).gameObject.SetActive(false);
                        button_level_findthing[j].transform.GetChild(4).gameObject.SetActive(false);
                        button_level_findthing[j].transform.GetChild(5).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(7).gameObject.SetActive(false);
                        break;
                    case 2:
                        button_level_findthing[j].transform.GetChild(0).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(1).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(2).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(3).gameObject.SetActive(false);
                        button_level_findthing[j].transform.GetChild(4).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(5).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(7).gameObject.SetActive(false);
                        break;
                    case 3:
                        button_level_findthing[j].transform.GetChild(0).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(1).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(2).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(3).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(4).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(5).gameObject.SetActive(true);
                        button_level_findthing[j].transform.GetChild(7).gameObject.SetActive(false);
                        break;
                }
            }

            // currentlv_thing must lie in 0–149. For example, 0 hides child 7 on the button
            // labelled 1.
            button_level_findthing[httpManager.currentlv_thing].transform.GetChild(7).gameObject.SetActive(false);
       

    }
}
