/*
 * Loads a level's pictures from Resources by name into GameManager's RawImages, and closes the
 * loading view only when every picture needed is found. It also greys a found item in the item bar
 * and leaves removal of the bar to GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

//关卡图片
public class ImageManager : MonoBehaviour
{
    GameManager gameManager;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    //加载关卡图片：找不同 c<lv>-1、c<lv>-2，找东西 d<lv>-1 和 d<lv>-3 起的物品
    public void ShowNativeTexture(int lv, int gametype, int pointnub)
    {
        // gametype 1 loads a pair, so level 7 loads "c7-1" and "c7-2". Any other gametype loads
        // only "d7-1" and then has GameManager fill the item bar for that level.
        if (gametype == 1)
        {
            Texture2D image1 = Resources.Load<Texture2D>("c" + lv + "-1");
            Texture2D image2 = Resources.Load<Texture2D>("c" + lv + "-2");
            //图片缺失时不关闭加载条，由加载条报失败
            if (image1 == null || image2 == null)
            {
                return;
            }
            gameManager.differentimage1.texture = image1;
            gameManager.differentimage2.texture = image2;
        }
        else
        {
            Texture2D image = Resources.Load<Texture2D>("d" + lv + "-1");
            if (image == null)
            {
                return;
            }
            gameManager.findthingimage.texture = image;
            gameManager.UpdateThingImage(lv);
        }
        gameManager.CloseLoadImg(lv);
    }

    //物品栏上标记已找到
    public void FindThingShow(int i)
    {
        // Child i of thingparent must carry a RawImage; turning it grey marks item i as found.
        gameManager.thingparent.transform.GetChild(i).GetComponent<RawImage>().color = Color.grey;
    }

    //销毁物品栏
    public void DestoryThing(int pointnub)
    {
        gameManager.DestroyThing();
    }
}
