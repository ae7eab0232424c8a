/*
 * Holds the shared 0.5 second real-time wait used by BallSlideShow's delayed slides.
 */
using UnityEngine;

public class Cons : MonoBehaviour {

    static public float BUTTON_DELAY = 0.5f;
}
