using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Animator), typeof(AudioSource))]
public class JButton : MonoBehaviour, IPointerDownHandler
{
    AudioSource audioSource;

    Animator animator;

    // Start is called before the first frame update
    void Start(){

        audioSource = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();

        // Triple speed keeps the press animation short.
        animator.speed = 3;
    }

    // Update is called once per frame
    void Update(){
        
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A missing "muted" key reads 0, so sound plays by default.
        if(PlayerPrefs.GetInt("muted") != 1){
            audioSource.Play();
        }
    }

}
