/*
 * Follows the target with a smoothed camera, keeping the offset between them that was measured at
 * Start; FixedUpdate eases toward that spot with SmoothDamp over about 0.03 seconds.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{

    public Transform target; //Track car position
    Vector3 offset;
    Vector3 vel;
    AudioListener audioListener;

    void Start()
    {
        audioListener = GetComponent<AudioListener>();
        offset = target.position - transform.position;
    }

    private void FixedUpdate()
    {
        Vector3 newPos = target.position;
        newPos -= offset;
        transform.position = Vector3.SmoothDamp(transform.position, newPos, ref vel, 0.03f);
    }
}
