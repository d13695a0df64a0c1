/*
 * Stops its particles at Start and plays them once Trigger marks the objective reached.
 */
using UnityEngine;

public class Objective : MonoBehaviour
{
    public bool trigged;

    private void Start()
    {
        trigged = false;
        gameObject.GetComponent<ParticleSystem>().Stop();
    }

    public void Trigger()
    {
        trigged = true;
        gameObject.GetComponent<ParticleSystem>().Play();
    }
}
