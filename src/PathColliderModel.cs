using UnityEngine;

/// <summary>
/// Holds only a position number for other components to read.
/// </summary>
public class PathColliderModel : MonoBehaviour {

    public int position;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
