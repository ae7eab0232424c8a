using UnityEngine;

public class Constant : MonoBehaviour
{

    /// <summary>
    /// Counts game overs and is reset to 0 after the third.
    /// </summary>
    static public int AdShowTime;

    /// <summary>
    /// Static, so it stays cleared across scene loads.
    /// </summary>
    static public bool IsFirstTime = true;
    
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
