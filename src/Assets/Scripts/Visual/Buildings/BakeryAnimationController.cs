/*
 * Drives a bakery building's look through its Animator and sprite renderers. Idle, Ready and
 * Crafting each switch to an Animator state. SetSortingLayer stacks the parts above a base order,
 * and UpdateVisual picks the level's sprites from BuildingVisualFactory.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class BakeryAnimationController : MonoBehaviour, IBuildingAnimationController
    {
        public ParticleSystemRenderer smoke;

        public SpriteRenderer baseImage;

        public SpriteRenderer ground;
        public SpriteRenderer body;
        public SpriteRenderer headshadow;
        public SpriteRenderer heada;
        public SpriteRenderer headb;
        public SpriteRenderer[] smokes;

        public void Idle()
        {
            GetComponent<Animator>().Play("idle");
        }
        public void Ready()
        {
            GetComponent<Animator>().Play("ready");
        }
        public void Crafting()
        {
            GetComponent<Animator>().Play("working");
        }

        /// <summary>
        /// Example: base 100 gives ground 100, body 101, head shadow 102, headb 103, heada 104, and
        /// all smoke 105.
        /// </summary>
        public void SetSortingLayer(int sortingOrder)
        {
            ground.sortingOrder = sortingOrder;
            body.sortingOrder = sortingOrder + 1;
            headshadow.sortingOrder = sortingOrder + 2;
            headb.sortingOrder = sortingOrder + 3;
            heada.sortingOrder = sortingOrder + 4;
            for (int i = 0; i < smokes.Length; i++)
            {
                smokes[i].sortingOrder = sortingOrder + 5;
            }
            smoke.sortingOrder = sortingOrder + 5;
        }

        /// <summary>
        /// Sprites are looked up by the "bakery" key and the building's level.
        /// </summary>
        public void UpdateVisual(Entity e)
        {
            baseImage.sprite = BuildingVisualFactory.Instance.GetBodySprite("bakery", e.building.data.level);

            heada.sprite = BuildingVisualFactory.Instance.GetHeadTopSprite("bakery", e.building.data.level);
            headb.sprite = BuildingVisualFactory.Instance.GetHeadBottomSprite("bakery", e.building.data.level);
        }
    }
}
