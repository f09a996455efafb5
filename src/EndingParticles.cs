/*
 * Toggles the assigned particle system's emission on or off each time FireParticles is called,
 * starting from whatever state it is in.
 */
using UnityEngine;

public class EndingParticles : MonoBehaviour {
    public ParticleSystem partsys;

    public void FireParticles()
    {
        if(partsys.enableEmission == false)
        {
            partsys.enableEmission = true;
        }
        else
        {
            partsys.enableEmission = false;
        }
    }
}
