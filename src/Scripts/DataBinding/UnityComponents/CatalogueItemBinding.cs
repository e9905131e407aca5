/*
 * Holds a catalogue entry's type and id taken from a bound string array. When the Button on the
 * same GameObject is clicked, it calls the purchase helper matching the type, passing the id.
 */
using BrataRen.Farmest;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.DataBinding.UnityComponents
{
    public class CatalogueItemBinding : ComponentBinding<CatalogueItemBinding, string[]>
    {
        public string type;
        public string id;

        protected override void OnValueChanged(string[] newValue)
        {
            if (newValue == null)
            {
                return;
            }
            // Element 0 is the type and element 1 the id, so the array needs at least two entries.
            type = newValue[0];
            id = newValue[1];
        }

		protected override void Start()
		{
            base.Start();
            // Requires a Button on this GameObject; the listener is added once, in Start.
            GetComponent<Button>().onClick.AddListener(this.OnClick);
		}

        private void OnClick()
        {
            // Clicks do nothing until both values are set. Types other than 'building', 'crop' and
            // 'decoration' are ignored.
            if(!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(type))
            {
                if (type.Equals("building"))
                {
                    BuildingUtils.BuyBuilding(id);
                }
                else if (type.Equals("crop"))
                {
                    CropUtils.BuyCrop(id, 1, true);
                }
                else if (type.Equals("decoration"))
                {
                    DecorationUtils.BuyDecoration(id);
                }
            }
        }
    }
}
