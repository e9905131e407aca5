/*
 * Shows one grid tile in one of three states read from its linked entity: bought, unlocked for
 * sale with its price, or hidden. UpdateVisual redraws the state and, for a tile offered for sale,
 * grows it to 1.1x while selected and shrinks it back when deselected. During a screenshot, only
 * bought tiles stay visible.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class TileViewController : ViewController
    {
        public SpriteRenderer visual;
        public GameObject tilePriceInfo;
        public GameObject tapToBuyInfo;
        public TMPro.TextMeshPro tilePriceInfoPriceText;
        public TMPro.TextMeshPro tapToBuyInfoPriceText;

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

            // Stopping tweens and resetting the scale first makes each selection tween start from
            // 1.
            LeanTween.cancel(visual.gameObject);
            visual.transform.localScale = Vector3.one;

            if (e.tile.data.isBought)
            {
                visual.gameObject.SetActive(true);
                tilePriceInfo.gameObject.SetActive(false);
                // Random.Range with int arguments excludes the upper bound, so any of the
                // factory's tile images can be chosen. A new image is picked on every call.
                visual.sprite = TileVisualFactory.Instance.GetTileImage(Random.Range(0, TileVisualFactory.Instance.GetNumberOfTileImage()));
                tapToBuyInfo.SetActive(false);
                tilePriceInfo.SetActive(false);
            }
            else if (e.tile.data.isUnlocked)
            {
                visual.gameObject.SetActive(true);
                visual.sprite = TileVisualFactory.Instance.GetLockedTileVisual();

                tilePriceInfoPriceText.text = UiUtils.FormatGold(e.tile.data.price);
                tapToBuyInfoPriceText.text = UiUtils.FormatGold(e.tile.data.price);
                tilePriceInfo.gameObject.SetActive(true);

                // A selected tile swaps to the tap-to-buy sprite and label in place of the plain
                // price tag.
                if (e.tile.data.isSelected)
                {
                    visual.sprite = TileVisualFactory.Instance.GetTapToBuyVisual();
                    LeanTween.scale(visual.gameObject, Vector3.one * 1.1f, 0.15f).setEase(LeanTweenType.easeInQuad);
                    tapToBuyInfo.SetActive(true);
                    tilePriceInfo.SetActive(false);
                }
                else
                {
                    visual.sprite = TileVisualFactory.Instance.GetLockedTileVisual();
                    LeanTween.scale(visual.gameObject, Vector3.one * 1.0f, 0.15f).setEase(LeanTweenType.easeInQuad);
                    tapToBuyInfo.SetActive(false);
                    tilePriceInfo.SetActive(true);
                }
            }
            else
            {
                visual.gameObject.SetActive(false);
            }

            // Applied after the state branches, so it overrides them.
            if (Screenshot.Instance().isTakingScreenshot && !e.tile.data.isBought)
            {
                visual.gameObject.SetActive(false);
            }
        }
    }
}
