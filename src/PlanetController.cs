using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Spins on its local z axis at speed degrees per second; PlanetSpawner sets the speed.
/// </summary>
public class PlanetController : MonoBehaviour {

    [HideInInspector]
    public float speed;
	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        this.transform.Rotate(new Vector3(
            0,
            0,
            speed * Time.deltaTime
          ));
    }
}
