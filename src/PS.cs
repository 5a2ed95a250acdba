/*
 * A behaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class PS : MonoBehaviour
{
    private void Start()
    {

    }

    private void Update()
    {

    }
}
