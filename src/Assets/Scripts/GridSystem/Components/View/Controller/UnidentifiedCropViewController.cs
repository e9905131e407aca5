/*
 * Shows an unidentified crop whose sprite comes from its id and level. UpdateVisual also sets the
 * whole view active only when the component's isVisible flag is set, so a Show can end with the
 * view hidden again.
 */
using Entitas;
using Entitas.CodeGenerator;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class UnidentifiedCropViewController : ViewController
    {
        public SpriteRenderer visual;
        public Color disabledColor;

        public override void Show(bool animated)
        {
            base.Show(animated);
            UpdateVisual();
        }

        public override void Hide(bool animated)
        {
            base.Hide(animated);
            visual.transform.localScale = Vector3.one;
        }

        public void UpdateVisual()
        {
            var e = gameObject.GetComponent<EntityLink>().entity;

            visual.sprite = CropVisualFactory.Instance.GetCropImage(e.unidentifiedCrop.data.id, e.unidentifiedCrop.data.level);
            // This runs after base.Show has activated the object, so an invisible crop is switched
            // back off.
            gameObject.SetActive(e.unidentifiedCrop.isVisible);
        }

        /// <summary>
        /// Bumps the view to 1.4x and back, 0.2 s each way.
        /// </summary>
        public void UpgradeAnimation()
        {
            LeanTween.scale(gameObject, Vector3.one * 1.4f, 0.2f).setOnComplete(() =>
            {
                LeanTween.scale(gameObject, Vector3.one, 0.2f);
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

            visual.sortingOrder = (((grid.gridConfig.gridSize.y - gridOrigin.y) * 10) + 1);
        }
    }
}
