/*
 * Wires the catalogue list so that clicking an item buys one unit of it, but only when the item's
 * data describes a crop. Handlers are registered at construction and again whenever the list
 * binding recreates its items. The previous set's click handlers are removed first through
 * registeredList.
 */
using System;
using System.Collections.Generic;
using BrataRen.DataBinding.UnityComponents;

namespace BrataRen.Farmest
{
    public class CatalogueUIController 
    {
        private ListComponentBinding list;

        public CatalogueUIController(ListComponentBinding list)
        {
            this.list = list;
            this.list.OnListItemsCreatedEvent += RegisterButtons;

            RegisterButtons();
        }

        List<ListItemButton> registeredList = new List<ListItemButton>();

        private void RegisterButtons()
        {
            // Drops the previous item set's handlers so a rebuild doesn't stack duplicate
            // subscriptions on reused buttons.
            this.UnregisterButtons();
            var listItems = list.GetCurrentListItems();
            foreach (var listItem in listItems)
            {
                listItem.GetComponent<ListItemButton>().OnClickEvent += OnItemClicked;
                this.registeredList.Add(listItem.GetComponent<ListItemButton>());
            }
        }

        private void UnregisterButtons()
        {
            foreach (var item in this.registeredList)
            {
                item.OnClickEvent -= OnItemClicked;
            }
            this.registeredList.Clear();
        }

        private void OnItemClicked(ListItemButton item)
        {
            // Id and type come from the UI data context under the item's path, e.g. "p.id" and
            // "p.type".
            var itemId = UiUtils.uiContext.GetValue<string>(item.path + ".id");
            var itemType = UiUtils.uiContext.GetValue<string>(item.path + ".type");

            // Items with a missing id or type, or any type other than "crop", are ignored.
            if (!String.IsNullOrEmpty(itemId) && !String.IsNullOrEmpty(itemType) && itemType.Equals("crop"))
            {
                CropUtils.BuyCrop(itemId, 1, true);
            }
        }
    }
}
