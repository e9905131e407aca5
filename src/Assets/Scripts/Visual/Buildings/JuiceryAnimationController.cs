/*
 * Animates the juicery building model that BuildingViewController parents under its visual. Idle,
 * Ready and Crafting switch Animator states, and UpdateVisual swaps sprites based on level and
 * recipe. SetSortingLayer stacks the parts at fixed offsets above the row order it receives.
 */
using UnityEngine;
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.Farmest
{
    public class JuiceryAnimationController : MonoBehaviour, IBuildingAnimationController
    {
        public SpriteRenderer ground;
        public SpriteRenderer baseImage;
        public SpriteRenderer tank;
        public SpriteRenderer[] lines;
        public SpriteRenderer[] shadows;
        public SpriteRenderer[] fruits;
        public SpriteRenderer[] bubbles;
        public SpriteRenderer[] waves;
        public SpriteRenderer glass;
        public SpriteRenderer pipe;

        public Sprite baseBodyImage;

        public void Idle()
        {
            // Idle also hides the tank; UpdateVisual shows it again only when a recipe is active.
            GetComponent<Animator>().Play("idle");
            tank.gameObject.SetActive(false);
        }

        /// <summary>
        /// Ready keeps the idle animation but leaves the tank as it is.
        /// </summary>
        public void Ready()
        {
            GetComponent<Animator>().Play("idle");
        }

        public void Crafting()
        {
            GetComponent<Animator>().Play("working");
        }

        public void UpdateVisual(Entity e)
        {
            baseImage.sprite = BuildingVisualFactory.Instance.GetBodySprite("juicery", e.building.data.level);
            glass.sprite = BuildingVisualFactory.Instance.GetGlassSprite("juicery", e.building.data.level);
            // The pipe shows from level 4 upward.
            pipe.gameObject.SetActive(e.building.data.level > 3);

            // The tank, bubble and fruit sprites all follow the first input of the active recipe.
            if (e.building.data.activeRecipe != null)
            {
                tank.gameObject.SetActive(true);
                tank.sprite = BuildingVisualFactory.Instance.GetTankSprite("juicery", e.building.data.activeRecipe.inputId[0], e.building.data.level);

                for (int i = 0; i < bubbles.Length; i++)
                {
                    bubbles[i].gameObject.SetActive(true);
                    bubbles[i].sprite = BuildingVisualFactory.Instance.GetBubbleSprite("juicery", e.building.data.activeRecipe.inputId[0], e.building.data.level);
                }

                for (int i = 0; i < fruits.Length; i++)
                {
                    fruits[i].gameObject.SetActive(true);
                    fruits[i].sprite = ProductVisualFactory.Instance.GetProductImage(e.building.data.activeRecipe.inputId[0]);
                }

                for (int i = 0; i < shadows.Length; i++)
                {
                    shadows[i].gameObject.SetActive(true);
                }
            }
            else
            {
                // Without a recipe, the bubbles, fruits and shadows are hidden, but hiding the
                // tank is left to Idle.
                for (int i = 0; i < bubbles.Length; i++)
                {
                    bubbles[i].gameObject.SetActive(false);
                }

                for (int i = 0; i < fruits.Length; i++)
                {
                    fruits[i].gameObject.SetActive(false);
                }

                for (int i = 0; i < shadows.Length; i++)
                {
                    shadows[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Offsets run from 0 (ground) to 7 (glass), inside the 10-step gap per grid row that
        /// BuildingViewController leaves. The tank and lines share +2, and the waves and pipe share
        /// +6. For example, a base of 51 puts the glass at 58.
        /// </summary>
        public void SetSortingLayer(int sortingOrder)
        {
            ground.sortingOrder = sortingOrder + 0;
            baseImage.sortingOrder = sortingOrder + 1;
            tank.sortingOrder = sortingOrder + 2;
            for (int i = 0; i < lines.Length; i++)
                lines[i].sortingOrder = sortingOrder + 2;
            for (int i = 0; i < shadows.Length; i++)
                shadows[i].sortingOrder = sortingOrder + 3;
            for (int i = 0; i < fruits.Length; i++)
                fruits[i].sortingOrder = sortingOrder + 4;
            for (int i = 0; i < bubbles.Length; i++)
                bubbles[i].sortingOrder = sortingOrder + 5;
            for (int i = 0; i < waves.Length; i++)
                waves[i].sortingOrder = sortingOrder + 6;
            pipe.sortingOrder = sortingOrder + 6;
            glass.sortingOrder = sortingOrder + 7;
        }
    }
}
