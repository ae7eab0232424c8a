/*
 * Shows a countdown from 5 to 0, one real-time second per number, then deactivates itself.
 * OnClickRevive stops the count and destroys the object. It stops the coroutine by name because
 * the coroutine was started by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ReviveController : MonoBehaviour {

    public Text reviveText;

    

    // Use this for initialization
    void Start ()
    {
        StartCoroutine("ReviveTimer");
	}

    private void OnEnable()
    {
       AdMob.EventOnInterstialClose += EventOnInterstialClose;

    }

    private void OnDisable()
    {
        AdMob.EventOnInterstialClose -= EventOnInterstialClose;
    }

    public void EventOnInterstialClose()
    {

    }
    IEnumerator ReviveTimer()
    {
        for (int i = 5; i >= 0; i--)
        {
            reviveText.text = i.ToString();
            yield return new WaitForSecondsRealtime(1);
        }
        gameObject.SetActive(false);
    }

    public void OnClickRevive()
    {
        StopCoroutine("ReviveTimer");
        Destroy(this.gameObject);
    }
}
