/*
 * Scrolls a row of up to ten child transforms sideways as a carousel, one slide per swipe. Start
 * caches the children and measures the gap between two neighbours. OnBeginDrag and OnEndDrag turn
 * a horizontal swipe into SlideRight or SlideLeft, which check the bounds and the shouldScroll
 * lock before Slide starts one eased move per slide. The lock is released only as the move
 * coroutines count down coroutineCount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BallSlideShow : MonoBehaviour
{

    Transform[] ball = new Transform[10]; // one for each slide

    float offsetX;
    /// <summary>
    /// Index of the slide in focus; starting at 2 lets Start measure the gap from slides 2 and 1.
    /// </summary>
    int current = 2;

    bool shouldScroll = true; // scroll only when we're not scrolling
    int coroutineCount;
    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            ball[i] = transform.GetChild(i);
        }

        // Calculte the movement offset lenght in the x-axis
        offsetX = ball[current].position.x - ball[current - 1].position.x;
    }

    // Update is called once per frame
    void Update()
    {

    }
    void MyScroll()
    {
        shouldScroll = true;
    }
    public void SlideLeft(int direction)
    {
        if (shouldScroll && current < ball.Length - 1)
        {
            Slide(direction);
        }
    }
    IEnumerator SlideLeftDelay(int direction)
    {
        yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);
        if (shouldScroll && current < ball.Length - 1)
        {
            Slide(direction);
        }
    }
    public void SlideRight(int direction)
    {
        if (shouldScroll && current > 0)
        {
            Slide(direction);
        }
    }
    IEnumerator SlideRightDelay(int direction)
    {
        yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);
        if (shouldScroll && current > 0)
        {
            Slide(direction);
        }
    }
    void Slide(int direction)
    {
        shouldScroll = false;
        // Each finishing MoveCoroutine decrements this, and scrolling unlocks once it reaches
        // zero.
        coroutineCount = 5;
        // A swipe to the left passes -1, so current goes from 2 to 3 and every slide shifts by
        // -offsetX.
        current -= direction;

        for (int i = 0; i < ball.Length; i++)
        {
            StartCoroutine(MoveCoroutine(ball[i], ball[i].position + new Vector3(offsetX, 0, 0) * direction));
        }

    }
    IEnumerator MoveCoroutine(Transform transform, Vector3 positionB)
    {
        print("Coroutne Start...");
        // Lerps from the already moved position by a fraction that grows by 0.05 per frame, so the
        // move eases out over about twenty frames.
        for (float i = 0; i <= 1; i += 0.05f)
        {
            transform.position = Vector3.Lerp(transform.position, positionB, i);
            yield return null;
        }
        if (--coroutineCount <= 0)
        {
            shouldScroll = true; // Allow scrolling the slides
        }

        print("Coroutne End...");
    }
    Vector3 dragStart;
    public void OnBeginDrag()
    {
        dragStart = Input.mousePosition;
    }
    public void OnEndDrag()
    {
        Vector3 dragEnd = Input.mousePosition;
        if (dragStart.x < dragEnd.x)
        {
            SlideRight(1);
        }
        else if (dragStart.x > dragEnd.x)
        {
            SlideLeft(-1);
        }
    }
}
