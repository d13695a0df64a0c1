using UnityEngine;

public class Map : MonoBehaviour
{
    /// <summary>
    /// The main camera's field of view while this level is loaded; GameControl sets it.
    /// </summary>
    public float fov = 50f;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
