/*
 * Builds one child item for each comma-separated id in a bound string. Each change destroys all
 * current items, instantiates prefab under scrollContent for every id, and points each item at
 * this list's Context with the id as its path. OnListItemsCreatedEvent fires right after the items
 * are created, and OnListItemsInitializedEvent fires at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ListComponentBinding : ComponentBinding<ScrollRect, string>
    {
        public delegate void OnListItemsCreatedDelegate();
        public event OnListItemsCreatedDelegate OnListItemsCreatedEvent;

        public delegate void OnListItemsInitializedDelegate();
        public event OnListItemsInitializedDelegate OnListItemsInitializedEvent;

        public ListItemComponentBinding prefab;
        public Transform scrollContent;

        private List<ListItemComponentBinding> listItems = new List<ListItemComponentBinding>();
        protected override void Awake()
        {
            base.Awake();
        }

        public List<ListItemComponentBinding> GetCurrentListItems()
        {
            // Returns a copy, so callers can't alter the tracked list, although the items
            // themselves are shared.
            return new List<ListItemComponentBinding>(listItems);
        }

        private ListItemComponentBinding GetItemPrefab(Transform parent)
        {
            return Instantiate(prefab, parent);
        }

        private void ReturnItemPrefab(ListItemComponentBinding item)
        {
            item.gameObject.SetActive(false);
            Destroy(item.gameObject);
        }

        private void CreateListObjects(string newValue)
        {
            // Null or the text 'null' means an empty list. Both events still fire, immediately,
            // with Initialized before Created.
            if (newValue == null || newValue.Equals("null"))
            {
                if (OnListItemsInitializedEvent != null)
                {
                    OnListItemsInitializedEvent();
                }

                if (OnListItemsCreatedEvent != null)
                {
                    OnListItemsCreatedEvent();
                }

                return;
            }

            // 'a,b' gives two items with paths 'a' and 'b'. Spaces are not trimmed, so 'a, b'
            // gives ' b'.
            string[] ids = newValue.Split(',');

            foreach (string id in ids)
            {
                ListItemComponentBinding newItem = GetItemPrefab(scrollContent.transform);
                newItem.GetComponent<RectTransform>().SetParent(scrollContent.transform);

                listItems.Add(newItem);

                newItem.transform.localPosition = Vector3.zero;
                newItem.transform.localScale = Vector3.one;
                // Context is assigned before the path, so the ContextPath assignment binds within
                // this list's context and, through ListItemComponentBinding, re-prefixes the
                // item's child bindings.
                newItem.ComponentContext = context;
                newItem.ContextPath = id;
                newItem.gameObject.SetActive(true);
            }

            if (OnListItemsCreatedEvent != null)
            {
                OnListItemsCreatedEvent();
            }

            StartCoroutine(Notify());
        }

        IEnumerator Notify()
        {
            yield return new WaitForEndOfFrame();
            if (OnListItemsInitializedEvent != null)
            {
                OnListItemsInitializedEvent();
            }
        }

        private void ClearListObjects()
        {
            foreach (ListItemComponentBinding item in listItems)
            {
                // Unity destroys objects only at the end of the frame. Detaching and deactivating
                // first removes old items from scrollContent at once, so they don't sit beside the
                // new ones until then.
                item.transform.SetParent(null);
                ReturnItemPrefab(item);
            }

            listItems.Clear();
        }
        protected override void OnValueChanged(string newValue)
        {
            ClearListObjects();
            CreateListObjects(newValue);
        }
    }
}
