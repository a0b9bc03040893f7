/*
 * Makes a light flicker: a coroutine started once in Start sets the light's range to a random
 * float between minRange and maxRange, both inclusive, every stepTime seconds, forever.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CampFireScript : MonoBehaviour
{

    public float minRange;

    public  float maxRange;

    public new Light light;

    public float stepTime = 0.1f;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("Shivering");
    }

    IEnumerator Shivering()
    {
        while (true)
        {
            yield return new WaitForSeconds(stepTime);
            light.range = Random.Range(minRange, maxRange);
        }
    }
}
