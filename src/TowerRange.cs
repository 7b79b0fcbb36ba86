using UnityEngine;

/// <summary>
/// The range of a tower; each tower prefab sets the model of its type and level.
/// </summary>
public class TowerRange : MonoBehaviour
{
    public TowerModel mModel;
}
