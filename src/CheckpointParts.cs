/*
 * On any collision, turns a kinematic checkpoint piece into a physics body and pushes it with a
 * small (5, 5, 5) force.
 */
using UnityEngine;

public class CheckpointParts : MonoBehaviour
{

    Rigidbody newRigidbody;
    void Start()
    {
        newRigidbody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnCollisionEnter(Collision collision)
    {
        newRigidbody.isKinematic = false;
        newRigidbody.AddForce(new Vector3(5, 5, 5));
    }
}
