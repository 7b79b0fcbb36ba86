using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's pools: sounds, effects, and one enemy pool per enemy level (level 1 at index 0).
/// </summary>
public class ObjectPoolerManager : MonoBehaviour
{
    public ObjectPooler soundPooler;
    public ObjectPooler bloodPooler;
    public ObjectPooler sparksPooler;
    public ObjectPooler rocketExplosionPooler;
    public List<ObjectPooler> enemyPooler;

    public static ObjectPoolerManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
