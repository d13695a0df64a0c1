using UnityEngine;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Not read by any code in this class.
    /// </summary>
    public float fov = 50f;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
