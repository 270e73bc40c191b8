/*
 * Spins every tyre transform each frame, and PauseCar and ResumeCar stop or restart the hoMove
 * component on this object while setting isMoving and the pause/resume flags to match.
 */
using UnityEngine;
using System.Collections;

public class RotateTyres : MonoBehaviour {
    public Transform[] Tyres;
    public GameObject player;
    public int Range;
    private bool callPauseOnce;
    private bool callResumeOnce;
    [HideInInspector]
    public bool isMoving = true;


    void Start () {

    }

    void Update () {
        foreach(Transform t in Tyres){
            Rotate(t);
        }
    }
    
    void Rotate(Transform tyre){
        // Turns 30 degrees about the X axis per frame, so spin speed follows frame rate: at 60 fps
        // that is 1800 degrees per second.
        tyre.Rotate(30,0,0);
    }

    void ResumeCar()
    {
        gameObject.GetComponent<hoMove>().Resume();
        // StartCoroutine returns at once, so the flag updates below run in this same frame, not
        // after the two-second wait.
        StartCoroutine(Wait());
        isMoving = true;
        callResumeOnce = true;
        callPauseOnce = false;

    }
    void PauseCar()
    {
        gameObject.GetComponent<hoMove>().Pause();
        StartCoroutine(Wait());
        isMoving = false;
        callPauseOnce = true;
        callResumeOnce = false;

    }
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(2);

    }
}
