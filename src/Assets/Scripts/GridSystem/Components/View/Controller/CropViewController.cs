/*
 * Shows a crop on the grid from its linked entity, and Show refreshes the sprite and pops the view
 * in from zero scale. UpdateVisual picks a sprite by crop id and level, starts a looping pulse
 * when the crop is full, and scales the ready particles by how full it is. The isAnimating flag
 * makes the pulse start only once and lets it end.
 */
using Entitas;
using Entitas.CodeGenerator;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class CropViewController : ViewController
    {
        public SpriteRenderer visual;
        public GameObject readyParticle;
        public Color disabledColor;
        private bool isAnimating;

        public override void Show(bool animated)
        {
            base.Show(animated);
            UpdateVisual();
            CreateAnimation();
        }

        public override void Hide(bool animated)
        {
            base.Hide(animated);
            visual.transform.localScale = Vector3.one;
        }

        public void UpdateVisual()
        {
            var e = gameObject.GetComponent<EntityLink>().entity;

            // An unidentified seed at level 1 uses the "unidentified" image one level past the
            // configured maxLevel.
            if(e.isUnidentifiedSeed && e.crop.data.level == 1)
            {
                var level = ConfigUtils.config.unidentifiedCrop.maxLevel + 1;
                visual.sprite = CropVisualFactory.Instance.GetCropImage("unidentified", level);
            }
            else
            {
                // Capacity is indexed by level - 1, so levels start at 1. When fruitAmount reaches
                // capacity, the crop shows its seed-boost variant and starts pulsing. Otherwise
                // the plain sprite is shown and the pulse is stopped, with a 0.1 s scale back to
                // 1.
                if (e.crop.data.fruitAmount == ConfigUtils.config.crops[e.crop.data.id].capacity[e.crop.data.level - 1])
                {
                    visual.sprite = CropVisualFactory.Instance.GetCropImage(e.crop.data.id, e.crop.data.level, e.crop.data.hasSeedBoost);
                    if (!isAnimating)
                    {
                        LeanTween.cancel(visual.gameObject);
                        isAnimating = true;
                        AnimatePlant();
                    }
                }
                else
                {
                    visual.sprite = CropVisualFactory.Instance.GetCropImage(e.crop.data.id, e.crop.data.level, false);
                    LeanTween.cancel(visual.gameObject);
                    LeanTween.scale(visual.gameObject, Vector3.one, 0.1f);
                    isAnimating = false;
                    visual.transform.localScale = Vector3.one;
                }
            }

            readyParticle.gameObject.SetActive(e.hasCrop && e.crop.data.fruitAmount > 0);

            // Particle strength uses ratio = fruitAmount / capacity. For example, 2 of 4 gives
            // 0.5, so the rate is 1.75 + 3 = 4.75 and the size is 0.35.
            float currentAmount = (float) e.crop.data.fruitAmount;
            float maxAmount = (float) ConfigUtils.config.crops[e.crop.data.id].capacity[e.crop.data.level - 1];
            var em = readyParticle.GetComponent<ParticleSystem>().emission;
            em.rateOverTime = 1.75f + (currentAmount / maxAmount) * 6 ;
            var main = readyParticle.GetComponent<ParticleSystem>().main;
            main.startSizeMultiplier = 0.3f  + (currentAmount / maxAmount) * 0.1f;
            main.startColor = AnimationUtils.GetParticleColor(currentAmount / maxAmount);
        }

        void CreateAnimation()
        {
            // Starts at zero scale, so the easeOutBack tween overshoots and then settles at 1 over
            // 0.2 s.
            transform.localScale = Vector3.zero;
            LeanTween.scale(gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
        }

        /// <summary>
        /// Bumps the whole view to 1.8x and back, 0.1 s each way.
        /// </summary>
        public void UpgradeAnimation()
        {
            LeanTween.scale(gameObject, Vector3.one * 1.8f, 0.1f).setOnComplete(() =>
            {
                LeanTween.scale(gameObject, Vector3.one, 0.1f);
            });

            return;
        }

        /// <summary>
        /// Scales between 1.05 and 0.95, half a second each, and starts another cycle only while
        /// isAnimating is true. Clearing the flag therefore ends the loop after the current cycle.
        /// </summary>
        void AnimatePlant()
        {
            LeanTween.scale(visual.gameObject, Vector3.one * 1.05f, 0.5f).setOnComplete(() =>
            {
                LeanTween.scale(visual.gameObject, Vector3.one * 0.95f, 0.5f).setOnComplete(() =>
                {
                    if(isAnimating)
                        AnimatePlant();
                });
            });
        }

        public override void SetActiveColor(bool value)
        {
            base.SetActiveColor(value);

            if (value)
                visual.color = Color.white;
            else
                visual.color = disabledColor;
        }
        public void SetSortingOrder()
        {
            var e = gameObject.GetComponent<EntityLink>().entity;

            var grid = e.gridElement.gridEntity;
            var gridOrigin = e.gridElement.origin;

            // Uses the same row-based order as the building view, but assigns it outright instead
            // of adding it to a base.
            visual.sortingOrder = (((grid.gridConfig.gridSize.y - gridOrigin.y) * 10) + 1);
        }
    }
}
