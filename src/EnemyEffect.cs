using UnityEngine;

/// <summary>
/// An effect that a tower leaves on an enemy; it goes when the enemy dies.
/// </summary>
public class EnemyEffect : MonoBehaviour
{
    public void disable()
    {
        transform.parent = null;
        gameObject.SetActive(false);
    }
}
