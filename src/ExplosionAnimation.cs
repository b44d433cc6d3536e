/*
 * Plays a particle burst through a static call: the most recently awakened instance shows its
 * particle parent and hides it again four seconds later.
 */
using UnityEngine;

public class ExplosionAnimation : MonoBehaviour {

    private static ExplosionAnimation instance;
    public GameObject particleParents;

    void Awake() {
        instance = this;
        particleParents.SetActive(false);
    }

    void EnableParticles() {
        CancelInvoke("DisableParticles");
        // Switching off before on restarts effects that are already playing.
        particleParents.SetActive(false);
        particleParents.SetActive(true);
        Invoke("DisableParticles", 4);
    }
    void DisableParticles() {
        particleParents.SetActive(false);
    }

    public static void Play() {
        if(instance != null) {
            instance.EnableParticles();
        }
    }
}
