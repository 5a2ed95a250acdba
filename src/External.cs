/*
 * Holds a velocity that Enemy4 adds to its own rigidbody velocity.
 */
using UnityEngine;
using System.Collections.Generic;

public class External : MonoBehaviour
{
public Vector2 velocity;
public List<External> toExternalList,fromExternalList;
}
