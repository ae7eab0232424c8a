/*
 * Turns holding down a UI control into a ramping value on the player's direction: pressing starts
 * IncreaseSpeed, and releasing zeroes the value and stops the ramp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Direction : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

    public TrackController player;
    bool isRunning;

    public float speedLimit;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isRunning)
        {
            
            // Started by name so that OnPointerUp can stop it by the same name.
            StartCoroutine("IncreaseSpeed");
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isRunning = false;
        player.direction = 0;
        StopCoroutine("IncreaseSpeed");
    }

    IEnumerator IncreaseSpeed()
    {
        isRunning = true;
        // Runs about 100 frames; with speedLimit 10 the value rises from 5 to about 10.
        for (float t = 0; t <= 1; t += 0.01f)
        {
            player.direction = Mathf.Lerp(0.5f * speedLimit, speedLimit, t);
            yield return null;
        }
        isRunning = false;
    }
}
