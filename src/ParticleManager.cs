/*
 * A singleton that bursts pooled coin objects from a point, two per bonus and at most ten, each
 * pushed by a random upward impulse.
 */
using UnityEngine;
using EZ_Pooling;
public class ParticleManager : MonoBehaviour
{
    public static ParticleManager Instance;
    public ParticleSystem bonusParticle;
    public Transform CoinObject;

    private void Awake()
    {
        Instance = GetComponent<ParticleManager>();

    }


    public void SpawnBonusParticle(Vector2 spawnPos, int BonusCount)
    {
        // Example: a BonusCount of 3 spawns 6 coins; a BonusCount of 7 or more spawns 10.
        int SpawnCount = BonusCount * 2;
        if (SpawnCount > 10)
        {
            SpawnCount = 10;
        }
        for (int i = 0; i < SpawnCount; i++)
        {
            Transform coin = EZ_PoolManager.Spawn(CoinObject, spawnPos, Quaternion.identity);
            // The horizontal impulse falls between -5 and 5 and the vertical between 1 and 4, so
            // the coins fan out and rise.
            coin.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.insideUnitCircle.x * 5, Random.Range(1f, 4f)), ForceMode2D.Impulse);
        }
    }
}
