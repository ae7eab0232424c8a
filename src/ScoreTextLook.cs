using UnityEngine;

/// <summary>
/// Holds the checkpoint's 1-based index along the curve; it is used as the revive spot.
/// </summary>
public class ScoreTextLook : MonoBehaviour {

    public int position;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
