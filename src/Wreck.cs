using UnityEngine;

/// <summary>
/// Marks the debris that DestroyOnExplosion leaves behind.
/// </summary>
public class Wreck : MonoBehaviour
{
}
