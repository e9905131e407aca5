/*
 * Animates the Image fill amount toward each new bound value. OnValueChanged records the current
 * fill and the clamped target, and Update interpolates between them over fillAnimationLength
 * seconds.
 */
using UnityEngine.UI;
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ImageFillBinding : ComponentBinding<Image, float>
    {
        float targetValue = 0;
        float fromValue = 0;
        float timeCount = 0;

        [SerializeField]
        float fillAnimationLength;
        void Update()
        {            
            // timeCount runs from 0 to 1. With a length of 0.5 s at 60 fps, each frame adds about
            // 0.033, so the fill settles after about 30 frames.
            if (timeCount < 1)
            {
                component.fillAmount = Mathf.Lerp(fromValue, targetValue, timeCount);
                timeCount += Time.deltaTime / fillAnimationLength;
            }
            else
            {
                component.fillAmount = targetValue;
            }       
        }
        protected override void OnValueChanged(float value)
        {
            value = Mathf.Clamp01(value);

            fromValue = component.fillAmount;
            targetValue = value;

            timeCount = 0;
        }
    }
}
