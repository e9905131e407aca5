/*
 * Base MonoBehaviour behind each grid view. It exposes position and scale as local transform
 * values, links and unlinks the game object with an entity, and shows or hides the view by
 * toggling the object active. Subclasses extend Show, Hide, Reset and SetActiveColor.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class ViewController : MonoBehaviour, IViewController
    {
        GameObject IViewController.gameObject { get { return base.gameObject; } }

        public virtual Vector3 position
        {
            get { return transform.localPosition; }
            set { transform.localPosition = value; }
        }

        public virtual Vector3 scale
        {
            get { return transform.localScale; }
            set { transform.localScale = value; }
        }

        public virtual Collider2D collider { get { return null; } }

        public virtual void Link(Entity entity, Pool pool)
        {
            gameObject.Link(entity, pool);
        }

        public virtual void Show(bool animated)
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide(bool animated)
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Breaks the entity link that Link created. BuildingViewController calls this before its
        /// own cleanup.
        /// </summary>
        public virtual void Reset()
        {
            gameObject.Unlink();
        }

        /// <summary>
        /// Moves every sprite, inactive ones included, to the named layer, then gives each text the
        /// sortingLayerID read from the last sprite. With no sprites, the texts get ID 0.
        /// </summary>
        public void MoveToSortingLayer(string layerName)
        {

            SpriteRenderer[] spriteRenderer = GetComponentsInChildren<SpriteRenderer>(true);
            int layerId = 0;
            foreach (SpriteRenderer spriteRender in spriteRenderer)
            {
                spriteRender.sortingLayerName = layerName;
                layerId = spriteRender.sortingLayerID;
            }

            TMPro.TextMeshPro[] textRender = GetComponentsInChildren<TMPro.TextMeshPro>(true);
            foreach (TMPro.TextMeshPro text in textRender)
            {
                text.sortingLayerID = layerId;
            }

        }

        public virtual void SetActiveColor(bool value)
        {

        }
    }
}
