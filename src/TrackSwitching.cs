/*
 * Keeps two track pieces leapfrogging downward as this object falls. Start sorts them by height.
 * Each frame, once the object is below the upper track's y plus offset but still above the lower
 * track, the upper piece moves posOffset below the lower one and the references swap.
 */
using UnityEngine;

public class TrackSwitching : MonoBehaviour {
    public Transform track1;
    public Transform track2;

    private Transform upperTrack;
    private Transform lowerTrack;

    public float offset = -50f;
    public float posOffset = -258f;
    private bool needSwitching = true;

    // Use this for initialization
    void Start() {
        Debug.Log("track 1 pos" + track1.position);
        Debug.Log("track 1 pos" + track2.position);
        Debug.Log("Ball pos" + transform.position);

        if (track1.position.y > track2.position.y)
        {
            upperTrack = track1;
            lowerTrack = track2;
        }
        else
        {
            upperTrack = track2;
            lowerTrack = track1;
        }
    }

    // Update is called once per frame
    void Update() {
        // With the defaults, an upper track at y 0 and a lower one at -258 trigger a switch while
        // the object's y is between -258 and -50.
        if (transform.position.y < (upperTrack.position.y + offset))
        if(transform.position.y > lowerTrack.position.y)
        {
            SwitchTracks(needSwitching);
        }
    }

    void SwitchTracks(bool switchTracks)
    {
        if (needSwitching)
        {
            // With the lower track at -258, the upper track moves to -516 and then becomes the new
            // lower track.
            Vector3 pos = lowerTrack.position + new Vector3(0, posOffset, 0);
            upperTrack.position = pos;

            Transform temp = upperTrack;
            upperTrack = lowerTrack;
            lowerTrack = temp;
            Debug.Log("\nInfo");
        }
    }
}
