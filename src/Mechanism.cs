/*
 * Counts as active only when every listed key names a registered, active trigger; an empty keys
 * array counts as active.
 */
using UnityEngine;

public class Mechanism : MonoBehaviour
{
    public string[] keys;

    public bool isActive()
    {
        foreach (string key in keys)
        {
            if (!GameControl.instance.triggers.ContainsKey(key) || !GameControl.instance.triggers[key].active)
            {
                return false;
            }
        }
        return true;
    }
}
