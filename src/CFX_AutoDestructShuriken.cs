/*
 * Polls the particle system every half second and, once it and all its children are no longer
 * alive, either deactivates or destroys the GameObject. Because polling starts in OnEnable,
 * re-enabling a deactivated object starts a new check.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive ()
    {
        while(true) {
            yield return new WaitForSeconds(0.5f);
            if(!GetComponent<ParticleSystem>().IsAlive(true))
            {
                if(OnlyDeactivate)
                    gameObject.SetActive(false);
                else                    
                    GameObject.Destroy(gameObject);
                break;
            }
        }
    }
}
