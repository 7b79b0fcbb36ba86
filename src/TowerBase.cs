/*
 * Empty tower component with no behaviour in its Start or Update.
 */
using UnityEngine;

public class TowerBase : MonoBehaviour
{
    private void Start()
    {

    }

    private void Update()
    {

    }

}
