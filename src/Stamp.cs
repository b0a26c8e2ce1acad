/*
 * Caches the Animator and replays Stamp_Enable each time the object is enabled.
 */
using UnityEngine;

public class Stamp : MonoBehaviour {

    Animator ani;

    void OnEnable()
    {
        if (ani == null)
        {
            ani = GetComponent<Animator>();
        }

        ani.Play("Stamp_Enable");
    }
	
}
