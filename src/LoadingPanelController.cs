using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingPanelController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(HidePanel());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator HidePanel()
    {

        // Only the first load in a session waits 3 real seconds. Later loads hide after one frame.
        if (Constant.IsFirstTime)
        {
            Constant.IsFirstTime = false;
            yield return new WaitForSecondsRealtime(3.0f);
        }
        else
        {
            yield return 0;
        }
        gameObject.SetActive(false);
    }
}
