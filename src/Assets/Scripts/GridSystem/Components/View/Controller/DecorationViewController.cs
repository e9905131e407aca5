/*
 * Shows a decoration sprite chosen by the linked entity's decoration id, with row-based sorting
 * and a white or disabled tint. Show refreshes the sprite and Hide resets the scale for pooled
 * reuse.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class DecorationViewController : ViewController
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

            visual.sprite = DecorationVisualFactory.Instance.GetDecorationSprite(e.decoration.data.id);
            visual.transform.localScale = Vector3.one;
        }

        public void SetSortingOrder()
        {
            var e = gameObject.GetComponent<EntityLink>().entity;

            var grid = e.gridElement.gridEntity;
            var gridOrigin = e.gridElement.origin;

            // Rows at a lower origin y get a higher order and draw on top; for example, gridSize.y
            // 8 and origin.y 3 give 51.
            visual.sortingOrder = (((grid.gridConfig.gridSize.y - gridOrigin.y) * 10) + 1);
        }

        public override void SetActiveColor(bool value)
        {
            base.SetActiveColor(value);

            if (value)
                visual.color = Color.white;
            else
                visual.color = disabledColor;
        }
    }
}
