/*
 * Each frame places the camera at x 0 and z -10, at the player's current height.
 */
using UnityEngine;
using System.Collections;

public class SubCamera : MonoBehaviour {

    public Transform playerObj;
	
    IEnumerator Start()
    {
        while (true)
        {
            transform.position = new Vector3(0, playerObj.transform.position.y, -10f);
            yield return null;
        } 
    }
	
}
