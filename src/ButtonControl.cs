/*
 * Puts a level's clickable targets on grid cells, together with hidden markers that later show a
 * target as found (green) or hinted (yellow). Buttons and markers hang under the cells'
 * transforms, and DestroyButtonBig removes all of them between levels. Start must run before
 * InstanceButton or CountCenter, since both read gameManager.pos.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//关卡中的目标按钮和标记
public class ButtonControl : MonoBehaviour
{
    GameManager gameManager;

    public GameObject buttonprefab;
    public GameObject rightprefab;

    private List<GameObject> buttons = new List<GameObject>();
    /// <summary>
    /// Markers are kept by target index, so i in CountCenter, RightShow and TipsShow must be 0 to
    /// 9.
    /// </summary>
    private GameObject[] rights = new GameObject[10];

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    //在格子上放一个小按钮，点击时判断
    public void InstanceButton(int nub, int pos)
    {
        GameObject button = Instantiate(buttonprefab, gameManager.pos[pos].transform.position, Quaternion.identity);
        button.transform.parent = gameManager.pos[pos].transform;
        button.GetComponent<Button>().onClick.AddListener(() => gameManager.JudgeButton(nub));
        buttons.Add(button);
    }

    //标记放在最小和最大格子的中间，先隐藏
    public void CountCenter(int i, int max, int min)
    {
        // With min at (2, -1, 0) and max at (4, -3, 0), the marker sits at (3, -2, 0), the middle
        // of the box the target spans.
        Vector3 center = (gameManager.pos[min].transform.position + gameManager.pos[max].transform.position) / 2;
        rights[i] = Instantiate(rightprefab, center, Quaternion.identity);
        rights[i].transform.parent = gameManager.pos[min].transform.parent;
        rights[i].SetActive(false);
    }

    //找到了
    public void RightShow(int i)
    {
        rights[i].SetActive(true);
        rights[i].GetComponent<Image>().color = Color.green;
    }

    //提示
    public void TipsShow(int i)
    {
        rights[i].SetActive(true);
        rights[i].GetComponent<Image>().color = Color.yellow;
    }

    //清掉本关所有按钮和标记
    public void DestroyButtonBig()
    {
        foreach (GameObject button in buttons)
        {
            Destroy(button);
        }
        buttons.Clear();
        // Every slot is destroyed and then set to null, the empty ones included, so the next level
        // starts with no markers.
        for (int i = 0; i < rights.Length; i++)
        {
            Destroy(rights[i]);
            rights[i] = null;
        }
    }
}
