/*
 * Registers itself with the WalkingPet on this object or a parent, and turns its particle system
 * on or off, or the whole GameObject when it has none.
 */
using UnityEngine;

public class PetObject : MonoBehaviour
{
    void Start()
    {
        GetComponentInParent<WalkingPet>().toToggleInIdle = this;
    }

    internal void Toggle(bool enable)
    {
        ParticleSystem particle = GetComponent<ParticleSystem>();
        if(particle != null)
        {
            if (enable)
                particle.Play();
            else
                particle.Stop();
        }
        else
            gameObject.SetActive(enable);
    }
}
