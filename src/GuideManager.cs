/*
 * Shows one of the two guide canvases. When the guide button calls GuideOver, it hides both and
 * starts the level's countdown through GameManager, which Start finds by tag.
 */
using UnityEngine;

//第一关的新手指引
public class GuideManager : MonoBehaviour
{
    GameManager gameManager;

    public GameObject canvas_guide_finddifferent;
    public GameObject canvas_guide_findthing;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    public void GuideFindDifferent()
    {
        canvas_guide_finddifferent.SetActive(true);
    }

    public void GuideFindThing()
    {
        canvas_guide_findthing.SetActive(true);
    }

    //指引按钮：关闭指引，开始倒计时
    public void GuideOver()
    {
        canvas_guide_finddifferent.SetActive(false);
        canvas_guide_findthing.SetActive(false);
        gameManager.OpenCountDown();
    }
}
