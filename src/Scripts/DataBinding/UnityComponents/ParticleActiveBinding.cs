/*
 * Starts or stops the ParticleSystem on this GameObject from a bound boolean, calling Play for
 * true and Stop for false each time a value arrives.
 */
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ParticleActiveBinding : ComponentBinding<ParticleSystem, bool>
    {
        protected override void OnValueChanged(bool enable)
        {
            SetToggle(enable);
        }

        private void SetToggle(bool enable)
        {
            if (enable)
            {
                component.Play();
            }
            else
            {
                component.Stop();
            }
        }
    }
}
