using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop
{
    /// <summary>
    /// Pooled marker left on a brick hit by a lightning-chain ball; PlayLightning plays its effect
    /// when the chain fires.
    /// </summary>
    public class LightningBall : MonoBehaviour
    {
        private ParticleSystem Particle;

        private void Awake()
        {
            Particle = GetComponentInChildren<ParticleSystem>();
        }

        public void PlayLightning()
        {
            Particle.Play();
        }
    }
}
