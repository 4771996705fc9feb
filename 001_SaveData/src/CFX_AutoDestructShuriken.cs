/*
 * Checks every half second whether the particle system and its children still have live particles.
 * Once they are done, it disables the GameObject or destroys it, depending on OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;

// Automatically remove the particle system when it's done.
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
            if(!particleSystem.IsAlive(true)) {
                if(OnlyDeactivate) {
                    gameObject.SetActive(false);
                }
                else {
                    GameObject.Destroy(gameObject); 
                }
                // Stop polling once the object has been deactivated or queued for destruction.
                break;
            }
        }
    }
}
