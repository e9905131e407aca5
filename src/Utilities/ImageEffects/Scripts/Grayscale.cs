/*
 * Camera image effect that blits each rendered frame through a material fed with a ramp texture
 * and an effect amount between 0 and 1. It also plays screen flashes on a full-screen UI image.
 * TriggerFlash shows the image white and fades it out. TriggerBlack fades the image in to black,
 * hides it, calls OpenBlack to fade the black back out, and sets the main camera's Grayscale
 * effect amount to 0. Each flash starts only while the image is inactive, so a call during a
 * running fade is ignored.
 */
using System;
using UnityEngine;



namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [AddComponentMenu("Image Effects/Color Adjustments/Grayscale")]
    public class Grayscale : ImageEffectBase
    {
        // Called by camera to apply image effect
        void OnRenderImage (RenderTexture source, RenderTexture destination)
        {

            // The values are pushed every frame, so a change to effectAmount shows on the next
            // rendered frame.
            material.SetTexture("_RampTex", textureRamp);
            material.SetFloat("_EffectAmount", effectAmount);
            Graphics.Blit (source, destination, material);
        }

        public Texture textureRamp;
        [Range(0,1)]
        public float    effectAmount;

        public UnityEngine.UI.Image GameOverImage;

        public void TriggerFlash()
        {
            if (GameOverImage.gameObject.activeInHierarchy == false)
            {
                GameOverImage.gameObject.SetActive(true);
                GameOverImage.color = new Color(1, 1, 1, 0.8f);

                // Tweens alpha from 0.8 to 0 over one second after a 0.1 s delay; hiding the image
                // at the end lets the next trigger run.
                LeanTween.value(gameObject, value =>
                {
                    Color c = Color.white;
                    c.a = value;
                    GameOverImage.color = c;
                }, 0.8f, 0f, 1f).setDelay(.1f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    GameOverImage.gameObject.SetActive(false);
                });
            }
        }

        public void TriggerBlack()
        {
            if (GameOverImage.gameObject.activeInHierarchy == false)
            {
                GameOverImage.gameObject.SetActive(true);
                GameOverImage.color = new Color(0, 0, 0, 0);

                LeanTween.value(gameObject, value =>
                {
                    Color c = Color.black;
                    c.a = value ;
                    GameOverImage.color = c;
                }, 0f, 1f, .5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    // The image must be inactive before OpenBlack is called, because OpenBlack
                    // does nothing while the image is active and the black would never fade back
                    // out.
                    GameOverImage.gameObject.SetActive(false);
                    OpenBlack();
                    Camera.main.GetComponent<Grayscale>().effectAmount = 0;
                });
            }
        }

        public void OpenBlack()
        {
            if (GameOverImage.gameObject.activeInHierarchy == false)
            {
                GameOverImage.gameObject.SetActive(true);
                GameOverImage.color = new Color(0, 0, 0, 1f);

                LeanTween.value(gameObject, value =>
                {
                    Color c = Color.black;
                    c.a = value;
                    GameOverImage.color = c;
                }, 1f, 0, .5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    GameOverImage.gameObject.SetActive(false);
                });
            }
        }
    }
}
