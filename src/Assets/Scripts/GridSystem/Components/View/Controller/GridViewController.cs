/*
 * Shows an unlocked grid area. Show always switches to the unlocked visual and picks one of its
 * first two children by the sign of the grid centre's x.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class GridViewController : ViewController
    {
        public GameObject LockedVisual;
        public GameObject UnlockedVisual;
        public TMPro.TextMeshPro lockedText;

        public override void Show(bool animated)
        {
            base.Show(animated);

            UnlockGrid();
        }

        public void UnlockGrid()
        {
            var e = gameObject.GetComponent<EntityLink>().entity;

            LockedVisual.SetActive(false);
            UnlockedVisual.SetActive(true);

            // A centre with negative x, for example -3, shows child 0; a zero or positive x shows
            // child 1.
            if (e.gridConfig.gridCenter.x < 0)
            {
                UnlockedVisual.transform.GetChild(0).gameObject.SetActive(true);
                UnlockedVisual.transform.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                UnlockedVisual.transform.GetChild(0).gameObject.SetActive(false);
                UnlockedVisual.transform.GetChild(1).gameObject.SetActive(true);
            }

        }
    }
}
