using UnityEngine;

/// <summary>
/// With ExecuteInEditMode, Start also runs in the editor, so a planet is spawned only in play mode,
/// where it is not saved into the scene.
/// </summary>
[ExecuteInEditMode]
public class PlanetSpawner : MonoBehaviour {
    public GameObject planet;

    public Material[] planetMaterial;

    public bool generate = true;

    // Use this for initialization
    void Start () {
        Debug.Log("Game started");
        if (Application.isPlaying)
            SpawnPlanet();
	}
	
	// Update is called once per frame
	void Update () {
		
	}


    void SpawnPlanet()
    {

        if (generate)
        {
            for (int i = 0; i < 1; i++)
            {
                // x and z are drawn between two bounds whose signs are picked at random, so the
                // range can span from -1000 to 1000. y falls in [-300, 0).
                Vector3 randomPos = new Vector3(UnityEngine.Random.Range(((UnityEngine.Random.Range(0, 2) == 0) ? -1 : 1) * 50, ((UnityEngine.Random.Range(0, 2) == 0) ? -1 : 1) * 1000), UnityEngine.Random.Range(0, -300), UnityEngine.Random.Range((UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1) * 50, (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1) * 1000));
                GameObject newPlanet = Instantiate(planet, this.transform, true);
                newPlanet.transform.position = randomPos;
                // The int overload excludes the upper bound, so scale is 10 to 499.
                int newScale = UnityEngine.Random.Range(10, 500);
                newPlanet.transform.localScale = new Vector3(newScale, newScale, newScale);
                newPlanet.GetComponent<Renderer>().material = planetMaterial[UnityEngine.Random.Range(0, planetMaterial.Length)];
                // Needs a PlanetController on the prefab; the speed is a whole number from 10 to
                // 29.
                newPlanet.GetComponent<PlanetController>().speed = UnityEngine.Random.Range(10, 30);
            }
        }
    }
}
