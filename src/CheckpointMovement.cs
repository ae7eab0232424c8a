/*
 * Hides a checkpoint by deactivating its parent object as soon as a collider tagged Player enters
 * this object's trigger.
 */
using UnityEngine;

public class CheckpointMovement : MonoBehaviour
{

    public GameObject parent;

    Material checkMaterial;

    public TextMesh text;
    void Start()
    {
        checkMaterial = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            parent.SetActive(false);
        }
    }
}
