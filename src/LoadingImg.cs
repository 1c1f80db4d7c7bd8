using UnityEngine;

public class LoadingImg : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Only logs when the object starts.
        Debug.Log("开");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
