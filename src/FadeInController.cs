using UnityEngine;

public class FadeInController : MonoBehaviour
{

    Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();

        // Set in Awake so the fade starts before the first frame.
        animator.SetBool("start", true);
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
