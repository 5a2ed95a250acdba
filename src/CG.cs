using UnityEngine;

/// <summary>
/// Index of the cutscene that the last hit on this object recorded; GameOverMenu unlocks it when the
/// player dies.
/// </summary>
public class CG : MonoBehaviour
{
    public int cg;
}
