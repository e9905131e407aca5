/*
 * Shows one animal pen on the grid from the animal data of its linked entity. While the pen is
 * under construction, it shows a construction image and a countdown. Once built, it shows the
 * fence, one animal per level in fixed slots, a pulsing product icon when products are waiting,
 * and particles that grow with how full the pen is. Animal objects come from ObjectPool and go
 * back to it on each rebuild. SetSortingOrder sets draw order from the pen's grid row, so front
 * rows cover those behind.
 */
using UnityEngine;
using TMPro;
using Entitas;
using System;

namespace BrataRen.Farmest
{
    public class AnimalViewController : ViewController
    {
        public SpriteRenderer fenceBase;
        public SpriteRenderer fenceFront;
        public SpriteRenderer constructionImage;
        public GameObject animalContainer;
        public GameObject[] animalTransforms;

        public TextMeshPro constructionProgressText;
        public GameObject constructionProgressContainer;

        public GameObject readyContainer;
        public SpriteRenderer readyProduct;

        public Color disabledColor;
        public ParticleSystem readyParticle;

        /// <summary>
        /// Slot offsets inside the pen, indexed by level minus one and then by slot index. Every
        /// one of the five rows holds the same five offsets.
        /// </summary>
        private Vector3[][] AnimalPositions = new Vector3[][] {
            new Vector3[] {new Vector3(0.029f, -0.353f, 0), new Vector3(-0.951f, 0.547f, 0), new Vector3(1.124f, 0.602f, 0), new Vector3(-0.959f, -1.356f, 0), new Vector3(1.09f, -1.309f,0) },
            new Vector3[] {new Vector3(0.029f, -0.353f, 0), new Vector3(-0.951f, 0.547f, 0), new Vector3(1.124f, 0.602f, 0), new Vector3(-0.959f, -1.356f, 0), new Vector3(1.09f, -1.309f,0) },
            new Vector3[] {new Vector3(0.029f, -0.353f, 0), new Vector3(-0.951f, 0.547f, 0), new Vector3(1.124f, 0.602f, 0), new Vector3(-0.959f, -1.356f, 0), new Vector3(1.09f, -1.309f,0) },
            new Vector3[] {new Vector3(0.029f, -0.353f, 0), new Vector3(-0.951f, 0.547f, 0), new Vector3(1.124f, 0.602f, 0), new Vector3(-0.959f, -1.356f, 0), new Vector3(1.09f, -1.309f,0) },
            new Vector3[] {new Vector3(0.029f, -0.353f, 0), new Vector3(-0.951f, 0.547f, 0), new Vector3(1.124f, 0.602f, 0), new Vector3(-0.959f, -1.356f, 0), new Vector3(1.09f, -1.309f,0) }
            };

        /// <summary>
        /// Slot scales, indexed like the positions. A negative x mirrors the animal in slots 2 and
        /// 4, and AnimalLayerController.Sleep reads that sign.
        /// </summary>
        private Vector3[][] AnimalScales = new Vector3[][]{
                new Vector3[]{new Vector3(0.8f, 0.8f, 0),new Vector3(0.8f, 0.8f, 0),new Vector3(-0.8f, 0.8f, 0),new Vector3(0.8f, 0.8f, 0),new Vector3(-0.8f, 0.8f, 0)},
                new Vector3[] {new Vector3(0.8f, 0.8f, 0),new Vector3(0.8f, 0.8f,0),new Vector3(-0.8f, 0.8f,0),new Vector3(0.8f, 0.8f,0),new Vector3(-0.8f, 0.8f, 0)},
                new Vector3[] {new Vector3(0.8f, 0.8f, 0),new Vector3(0.8f, 0.8f,0),new Vector3(-0.8f, 0.8f,0),new Vector3(0.8f, 0.8f,0),new Vector3(-0.8f, 0.8f, 0)},
                new Vector3[] {new Vector3(0.8f, 0.8f, 0),new Vector3(0.8f, 0.8f,0),new Vector3(-0.8f, 0.8f,0),new Vector3(0.8f, 0.8f,0),new Vector3(-0.8f, 0.8f, 0)},
                new Vector3[] {new Vector3(0.8f, 0.8f, 0),new Vector3(0.8f, 0.8f,0),new Vector3(-0.8f, 0.8f,0),new Vector3(0.8f, 0.8f,0),new Vector3(-0.8f, 0.8f, 0)}
            };

        /// <summary>
        /// UpdateVisual can set sorting before Ready turns on the animal container, which skips the
        /// animal layers. The final SetSortingOrder call runs after the right parts are shown, so
        /// the animals get sorted too.
        /// </summary>
        public override void Show(bool animated)
        {
            base.Show(animated);
            UpdateVisual();

            SetActiveColor(true);

            Entity e = gameObject.GetComponent<EntityLink>().entity;
            if (e.animal.data.isUnderConstruction)
            {
                UnderConstruction();
            }
            else
            {
                Ready();
            }
            SetSortingOrder();
        }

        public override void Hide(bool animated)
        {
            base.Hide(animated);
        }

        public override void Reset()
        {
            base.Reset();
            SetActiveColor(true);
        }

        public void UpdateVisual()
        {
            Entity e = gameObject.GetComponent<EntityLink>().entity;

            if (e.animal.data.isUnderConstruction)
            {
                UpdateTimer();
            }
            else
            {
                fenceBase.sprite = AnimalVisualFactory.Instance.GetFence(e.animal.data.id).penBase;
                fenceFront.sprite = AnimalVisualFactory.Instance.GetFence(e.animal.data.id).penFront;
                ShowAnimals(e.animal.data);

                // The product icon comes from the animal's configured product.
                Sprite productIcon = ProductVisualFactory.Instance.GetProductImage(ConfigUtils.config.animals[e.animal.data.id].productId);
                readyProduct.sprite = productIcon;

                if (e.animal.data.productAmount > 0)
                {
                    AnimateReadyIcon();
                }
                else
                {
                    // Without products, the icon is hidden and its looping tween is cancelled, so
                    // AnimateReadyIcon can start it again later.
                    readyContainer.gameObject.SetActive(false);
                    LeanTween.cancel(readyContainer.gameObject);
                }

                float currentP = e.animal.data.productAmount;
                // Level indexes capacity from 1. Example: 3 products with capacity 6 gives a ratio
                // of 0.5, an emission rate of 1.75 + 3 = 4.75, and a start size of 0.35.
                float maxP = ConfigUtils.config.animals[e.animal.data.id].capacity[e.animal.data.level - 1];

                var em = readyParticle.GetComponent<ParticleSystem>().emission;
                var main = readyParticle.GetComponent<ParticleSystem>().main;

                em.rateOverTime = 1.75f + (currentP / maxP) * 6f;
                main.startSizeMultiplier = 0.3f + (currentP / maxP) * 0.1f;
                main.startColor = AnimationUtils.GetParticleColor(currentP / maxP);
            }
        }

        public void UnderConstruction()
        {
            fenceBase.gameObject.SetActive(false);
            fenceFront.gameObject.SetActive(false);
            constructionImage.gameObject.SetActive(true);
            constructionProgressContainer.gameObject.SetActive(true);
            animalContainer.gameObject.SetActive(false);
        }

        public void Ready()
        {
            fenceBase.gameObject.SetActive(true);
            fenceFront.gameObject.SetActive(true);
            constructionImage.gameObject.SetActive(false);
            constructionProgressContainer.gameObject.SetActive(false);
            animalContainer.gameObject.SetActive(true);

        }

        public void UpdateTimer()
        {
            Entity e = gameObject.GetComponent<EntityLink>().entity;
            if (e.animal.data.isUnderConstruction)
            {
                AnimalConfigData config = AnimalUtils.GetAnimalConfig(e.animal.data.id);
                // Remaining seconds: for example, a construction time of 300 and a timer of 120
                // show 180 seconds.
                float secs = config.constructionTime - e.animal.data.generalTimer;
                constructionProgressText.text = UiUtils.FormatTime(TimeSpan.FromSeconds(secs));
            }
        }

        public void SetSortingOrder()
        {
            Entity e = gameObject.GetComponent<EntityLink>().entity;
            Entity grid = e.gridElement.gridEntity;
            if (grid != null)
            {

                IntVector2 origin = e.gridElement.origin;
                // Each grid row gets a band of ten orders, and lower rows draw in front. Example:
                // grid height 20 and origin y 5 give 150. The base and construction image get 151,
                // the text 152, animal layers 152 to 156, the fence front and ready icon 157, and
                // the product 158.
                int sortingOrder = (grid.gridConfig.gridSize.y - origin.y) * 10;

                fenceBase.sortingOrder = sortingOrder + 1;
                constructionImage.sortingOrder = sortingOrder + 1;
                constructionProgressText.sortingOrder = sortingOrder + 2;


                fenceFront.sortingOrder = sortingOrder + 7;
                readyContainer.gameObject.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder + 7;
                readyProduct.gameObject.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder + 8;


                // Animal children are sorted and animated only while their container is active.
                if (animalContainer.gameObject.activeInHierarchy)
                {
                    for (int i = 0; i < animalTransforms.Length; i++)
                    {
                        animalTransforms[i].transform.GetChild(0).GetComponent<AnimalLayerController>().SetSortingLayer(sortingOrder);
                        if (e.animal.data.isActive)
                        {
                            animalTransforms[i].transform.GetChild(0).GetComponent<AnimalLayerController>().Idle();
                        }
                        else
                        {
                            // A slot with negative x scale counts as flipped.
                            animalTransforms[i].transform.GetChild(0).GetComponent<AnimalLayerController>().Sleep(animalTransforms[i].transform.localScale.x < 0);
                        }
                    }
                }
            }
        }

        private void ShowAnimals(AnimalGridData agd)
        {
            for (int i = 0; i < animalTransforms.Length; i++)
            {
                // Slots below the level are shown; the others stay hidden but still receive an
                // animal.
                animalTransforms[i].SetActive(i < agd.level);
                if (animalTransforms[i].transform.childCount < 1)
                {
                    GetAnimal(animalTransforms[i].transform, agd, i);
                }
                else
                {
                    // The old animal goes back to the pool before a new one is taken. This way,
                    // each slot keeps exactly one child.
                    ObjectPool.GetInstance().ReturnObject(animalTransforms[i].transform.GetChild(0).gameObject);
                    GetAnimal(animalTransforms[i].transform, agd, i);
                }

            }
            SetSortingOrder();
        }

        private void GetAnimal(Transform tr, AnimalGridData agd, int index)
        {
            // The pool key comes from the animal id and level. Level indexes the tables from 1 to
            // 5, and the slot index must be below 5.
            GameObject animal = ObjectPool.GetInstance().GetObject(agd.id + agd.level);
            tr.localScale = AnimalScales[agd.level - 1][index];
            tr.localPosition = AnimalPositions[agd.level - 1][index];
            animal.transform.SetParent(tr);
            animal.transform.localScale = Vector3.one;
            animal.transform.localPosition = Vector3.zero;
            animal.SetActive(true);
        }

        private void AnimateReadyIcon()
        {
            readyContainer.gameObject.SetActive(true);

            // The guard prevents a second loop from stacking on a running one. Each loop grows for
            // 0.5 seconds, shrinks for 0.5 seconds, then calls itself again.
            if (!LeanTween.isTweening(readyContainer.gameObject))
            {
                LeanTween.scale(readyContainer.gameObject, Vector3.one * 1.025f, 0.5f).setOnComplete(
                    () =>
                    {
                        LeanTween.scale(readyContainer.gameObject, Vector3.one * 0.975f, 0.5f).setOnComplete(
                            () =>
                            {
                                this.AnimateReadyIcon();
                            });
                    });
            }
        }

        public override void SetActiveColor(bool value)
        {
            base.SetActiveColor(value);

            // Tints every child sprite, animals included, white when active or disabledColor when
            // not.
            foreach (SpriteRenderer item in GetComponentsInChildren<SpriteRenderer>())
            {
                if (value)
                {
                    item.color = Color.white;
                }
                else
                {
                    item.color = disabledColor;
                }
            }
        }
    }
}
