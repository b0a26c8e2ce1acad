using UnityEngine;
using System.Collections;

public class AutoSuicide : MonoBehaviour {
    public float DeadTime;
    IEnumerator Start()
    {
        yield return new WaitForSeconds(DeadTime);
        EZ_Pooling.EZ_PoolManager.Despawn(gameObject.transform);
    }
}
