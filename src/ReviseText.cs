using UnityEngine;
using UnityEngine.UI;

public class ReviseText : MonoBehaviour
{
    public GameObject thetext;
    // Start is called before the first frame update
    void Start()
    {

        // Creates 320 number labels, 1 to 320, under this object at its position.
        for (int i = 0; i < 320; i++)
        {
            GameObject numberlabel = Instantiate(thetext, transform.position, Quaternion.identity);
            numberlabel.transform.parent = transform;
            numberlabel.GetComponent<Text>().text = (i + 1).ToString();
        }
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
