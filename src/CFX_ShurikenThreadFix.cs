/*
 * Silences every child particle system for one frame: Awake turns off each one's emission, then a
 * coroutine waits a frame, turns emission back on and restarts each with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {

    ParticleSystem[] systems;

    void Awake()
    {
        systems = GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem ps in systems)
        {
            ps.enableEmission = false;
        }
        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame ()
    {
        yield return null;
        foreach(ParticleSystem ps in systems)
        {
            ps.enableEmission = true;
            ps.Play(true);
        }
    }
}
