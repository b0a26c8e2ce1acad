/*
 * Returns this pooled object to EZ_Pooling DeadTime seconds after each enable, restarting the
 * timer whenever it is reused.
 */
using UnityEngine;
using System.Collections;

public class AutoSuicide : MonoBehaviour {
    public float DeadTime;
    void OnEnable()
    {
        StartCoroutine(DeadTimer());
    }
    IEnumerator DeadTimer()
    {
        yield return new WaitForSeconds(DeadTime);
        EZ_Pooling.EZ_PoolManager.Despawn(gameObject.transform);
    }
}
