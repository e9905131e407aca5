/*
 * Drives the on-grid view of a production building from its linked entity. Show parents a pooled
 * building model under the visual sprite, orders the renderers by grid row, then refreshes the
 * view. UpdateVisual chooses between an under-construction sprite and the model child, drives the
 * model through IBuildingAnimationController with Idle, Crafting or Ready, and ends by calling
 * UpdateTimer for the progress bar and countdown texts. The animationStatus string is shared by
 * UpdateVisual and the ready-icon pulse loop, so an animation starts only on a state change and
 * the pulse can stop itself. Reset undoes Show and hands the model back to the object pool.
 */
using Entitas;
using Entitas.CodeGenerator;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class BuildingViewController : ViewController
    {
        public SpriteRenderer visual;
        public GameObject progressContainer;
        public SpriteProgress progress;
        public TMPro.TextMeshPro progressText;
        public TMPro.TextMeshPro constructionProgressText;
        public GameObject constructionProgressContainer;
        public GameObject readyContainer;
        public SpriteRenderer readyProduct;
        public Color disabledColor;
        public ParticleSystem readyParticle;

        /// <summary>
        /// Last animation state sent to the model: empty after Reset, then "crafting", "ready" or
        /// "idle". UpdateVisual compares against it so that repeated calls don't restart the same
        /// animation, and AnimateReadyIcon keeps looping only while it is "ready".
        /// </summary>
        private string animationStatus = string.Empty;
        /// <summary>
        /// Sorting orders as authored in the prefab, captured once in Awake. SetSortingOrder adds
        /// the row offset to this fixed base, so offsets don't pile up over repeated calls.
        /// </summary>
        private Dictionary<SpriteRenderer, int> baseSortingOrders = new Dictionary<SpriteRenderer, int>();
        private Dictionary<TMPro.TextMeshPro, int> baseTextSortingOrders = new Dictionary<TMPro.TextMeshPro, int>();

        void Awake()
        {
            // Passing true includes inactive children, so renderers that are hidden at Awake still
            // get a base order.
            var spriteRenders = GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var spriteRender in spriteRenders)
            {
                baseSortingOrders.Add(spriteRender, spriteRender.sortingOrder);
            }

            var textRenders = GetComponentsInChildren<TMPro.TextMeshPro>(true);
            foreach (var textRender in textRenders)
            {
                baseTextSortingOrders.Add(textRender, textRender.sortingOrder);
            }
        }

        public override void Show(bool animated)
        {
            base.Show(animated);

            var e = gameObject.GetComponent<EntityLink>().entity;
            // The pooled model is looked up by the building's data id and becomes child 0 of
            // visual, which every other method here reaches through GetChild(0).
            var obj = ObjectPool.GetInstance().GetObject(e.building.data.id);
            obj.transform.SetParent(visual.transform);
            // Sorting runs after the model is parented, so the model's SetSortingLayer call
            // reaches the new child.
            SetSortingOrder();
            UpdateVisual();
            SetActiveColor(true);
        }

        public override void Reset()
        {
            base.Reset();

            SetActiveColor(true);
            // Clearing the status makes the next Show send an animation again. It also stops a
            // running ready-icon pulse at the end of its cycle.
            animationStatus = string.Empty;
            // The model is set back to idle while it is still child 0 of visual, before it is
            // returned to the pool below.
            visual.transform.GetChild(0).GetComponent<IBuildingAnimationController>().Idle();
            // Color and scale go back to their defaults for the pooled view's next use.
            visual.color = new Color(1, 1, 1, 1);
            visual.transform.localScale = Vector3.one;
            ObjectPool.GetInstance().ReturnObject(visual.transform.GetChild(0).gameObject);
        }

        public void UpdateVisual()
        {
            var e = gameObject.GetComponent<EntityLink>().entity;
            // Under construction, the model is hidden and visual itself shows the construction
            // sprite with the construction countdown. Any running scale tween on visual is
            // stopped.
            if (e.building.data.isUnderConstruction)
            {
                visual.transform.GetChild(0).gameObject.SetActive(false);
                LeanTween.cancel(visual.gameObject);
                visual.sprite = BuildingVisualFactory.Instance.GetBuildingSprite("underconstruction", 1);
                progressContainer.SetActive(false);
                constructionProgressContainer.SetActive(true);
                readyContainer.gameObject.SetActive(false);
            }
            else
            {
                constructionProgressContainer.SetActive(false);
                visual.transform.GetChild(0).gameObject.SetActive(true);
                // Visual is made fully transparent so that only the model child is seen.
                // SetActiveColor repeats this for the same reason.
                visual.color = new Color(0, 0, 0, 0f);
                visual.transform.GetChild(0).GetComponent<IBuildingAnimationController>().UpdateVisual(e);
                // While a recipe is in progress, the ready icon shows the first output of
                // readyRecipe whenever finished goods are waiting. The model plays Crafting, sent
                // only once each time this state is entered.
                if (e.building.data.activeRecipe != null)
                {
                    if (e.building.data.readyAmount > 0)
                    {
                        var productSprite = ProductVisualFactory.Instance.GetProductImage(e.building.data.readyRecipe.outputId[0]);
                        readyProduct.sprite = productSprite;
                        readyContainer.gameObject.SetActive(true);
                    }
                    else
                    {
                        readyContainer.gameObject.SetActive(false);
                        LeanTween.cancel(readyContainer.gameObject);
                    }


                    if (!animationStatus.Equals("crafting"))
                    {
                        visual.transform.GetChild(0).GetComponent<IBuildingAnimationController>().Crafting();
                        LeanTween.cancel(visual.gameObject);
                        animationStatus = "crafting";
                    }
                }
                else
                {
                    // With no active recipe but goods waiting, the model plays Ready and the icon
                    // starts its pulse, once each time the "ready" state is entered.
                    if (e.building.data.readyAmount > 0)
                    {

                        if (!animationStatus.Equals("ready"))
                        {
                            var productSprite = ProductVisualFactory.Instance.GetProductImage(e.building.data.readyRecipe.outputId[0]);
                            readyProduct.sprite = productSprite;
                            readyContainer.gameObject.SetActive(true);
                            visual.transform.GetChild(0).GetComponent<IBuildingAnimationController>().Ready();
                            LeanTween.cancel(readyContainer.gameObject);
                            animationStatus = "ready";
                            AnimateReadyIcon();
                        }

                        // The particles scale with ratio = readyAmount / (readyAmount +
                        // activeAmount). For example, 3 ready and 1 active give 0.75, so the rate
                        // is 1.75 + 0.75*6 = 6.25 and the size is 0.3 + 0.75*0.1 = 0.375.
                        // readyAmount is positive in this branch, so the divisor is positive as
                        // long as activeAmount is not negative.
                        float currentAmount = (float) e.building.data.readyAmount;
                        float maxAmount = (float) (e.building.data.readyAmount + e.building.data.activeAmount);
                        var em = readyParticle.GetComponent<ParticleSystem>().emission;
                        em.rateOverTime = 1.75f + (currentAmount / maxAmount) * 6;
                        var main = readyParticle.GetComponent<ParticleSystem>().main;
                        main.startSizeMultiplier = 0.3f + (currentAmount / maxAmount) * 0.1f;
                        main.startColor = AnimationUtils.GetParticleColor(currentAmount / maxAmount);
                    }
                    else
                    {
                        if (e.building.data.readyAmount == 0)
                        {
                            readyContainer.gameObject.SetActive(false);
                        }

                        LeanTween.cancel(readyContainer.gameObject);

                        // With nothing waiting, the model goes back to Idle, again only on a state
                        // change.
                        if (!animationStatus.Equals("idle"))
                        {
                            visual.transform.GetChild(0).GetComponent<IBuildingAnimationController>().Idle();
                            animationStatus = "idle";
                        }
                    }

                    // Outside the crafting case, the visual's tweens are cancelled and its scale
                    // is reset, so it never stays at a mid-tween size.
                    LeanTween.cancel(visual.gameObject);
                    visual.transform.localScale = Vector3.one;
                }
            }

            // Called last so the countdown matches the branch just chosen. UpdateTimer itself
            // hides the progress bar when there is no recipe.
            UpdateTimer();
        }

        public void UpgradeAnimation()
        {
            return;
        }

        /// <summary>
        /// Pulses the ready icon to 1.025 and then 0.975 scale, half a second each. After each
        /// one-second cycle it starts again only while animationStatus is still "ready".
        /// UpdateVisual also cancels the tweens on readyContainer when it leaves that state.
        /// </summary>
        void AnimateReadyIcon()
        {
            LeanTween.scale(readyContainer.gameObject, Vector3.one * 1.025f, 0.5f).setOnComplete(() =>
            {
                LeanTween.scale(readyContainer.gameObject, Vector3.one * 0.975f, 0.5f).setOnComplete(() =>
                {
                    if (animationStatus.Equals("ready"))
                        AnimateReadyIcon();
                });
            });
        }

        /// <summary>
        /// Shows the remaining construction time, or, for an active recipe, the progress fraction
        /// and remaining time of the whole batch. Worked example: outputAmount[0] = 5, activeAmount
        /// = 3, requiredTime = 10 and timer = 4 give max = 2, currentTime = 2*10 + 4 = 24 and
        /// maxTime = 50, so the bar is at 0.48 with 26 seconds left.
        /// </summary>
        public void UpdateTimer()
        {
            var e = gameObject.GetComponent<EntityLink>().entity;

            if (e.building.data.isUnderConstruction)
            {
                // The construction branch returns early and leaves progressContainer alone;
                // UpdateVisual has already hidden it in this state.
                var config = BuildingUtils.GetBuildingConfig(e.building.data.id);
                var remainingTimeSpecific = config.constructionTime - e.building.data.timer;
                constructionProgressText.text = UiUtils.FormatTime(System.TimeSpan.FromSeconds(remainingTimeSpecific));
                return;
            }
            else if (e.building.data.activeRecipe == null)
            {
                progressContainer.SetActive(false);
            }
            else
            {
                progressContainer.SetActive(true);
                int max = (e.building.data.activeRecipe.outputAmount[0] - e.building.data.activeAmount);
                var currentTime = ((float) max) * e.building.data.activeRecipe.requiredTime + e.building.data.timer;
                var maxTime = e.building.data.activeRecipe.requiredTime * e.building.data.activeRecipe.outputAmount[0];

                progress.SetValue(currentTime / maxTime);

                var remainingTime = (float) maxTime - currentTime;

                progressText.text = UiUtils.FormatTime(System.TimeSpan.FromSeconds(remainingTime));
                 
            }
        }

        /// <summary>
        /// Every renderer gets offset = (gridSize.y - origin.y) * 10 + 1 on top of its base order,
        /// so buildings at a lower origin y draw over those above them. For example, gridSize.y 8
        /// and origin.y 3 give 51. The 10-step spacing leaves room for the model's own layered
        /// offsets.
        /// </summary>
        public void SetSortingOrder()
        {
            var e = gameObject.GetComponent<EntityLink>().entity;

            var grid = e.gridElement.gridEntity;
            var gridOrigin = e.gridElement.origin;

            var spriteRenders = GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var spriteRender in spriteRenders)
            {
                // Sprites not captured in Awake keep their current order here. The model child is
                // ordered by its own SetSortingLayer call below.
                if (baseSortingOrders.ContainsKey(spriteRender))
                    spriteRender.sortingOrder = baseSortingOrders[spriteRender] + (((grid.gridConfig.gridSize.y - gridOrigin.y) * 10) + 1);
            }

            var textRenders = GetComponentsInChildren<TMPro.TextMeshPro>(true);
            foreach (var textRender in textRenders)
            {
                textRender.sortingOrder = baseTextSortingOrders[textRender] + (((grid.gridConfig.gridSize.y - gridOrigin.y) * 10) + 1);
            }

            visual.transform.GetChild(0).gameObject.GetComponent<IBuildingAnimationController>()
                .SetSortingLayer(((grid.gridConfig.gridSize.y - gridOrigin.y) * 10) + 1);
        }

        /// <summary>
        /// Tints every active child sprite white or disabledColor. Without true in
        /// GetComponentsInChildren, inactive children keep their current tint.
        /// </summary>
        public override void SetActiveColor(bool value)
        {
            base.SetActiveColor(value);
            var spriteRenders = GetComponentsInChildren<SpriteRenderer>();
            visual.color = value ? Color.white : disabledColor;
            foreach (var spriteRender in spriteRenders)
            {
                if (value)
                    spriteRender.color = Color.white;
                else
                    spriteRender.color = disabledColor;
            }
            // While the model is showing, visual is set back to fully transparent, so the tint
            // doesn't reveal the plain visual sprite behind the model.
            if (visual.transform.GetChild(0).gameObject.activeInHierarchy)
                visual.color = new Color(0, 0, 0, 0f);
        }
    }
}
