using UnityEngine;

public class BestScoreTextController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Shows 0 until a score has been saved under "best_score".
        GetComponent<UnityEngine.UI.Text>().text = PlayerPrefs.GetInt("best_score", 0).ToString();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
