/*
 * Keeps one tab of a group selected. Tabs found among the children at Awake are keyed by id. A
 * click on a tab, or a shop tab-change notification, turns every tab off, records the new id,
 * raises OnTabSelected and turns the chosen tab on. The first child tab is selected during Awake,
 * before any listener can be attached, so AddListener replays the current selection to each new
 * listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BrataRen;
using System.Linq;

namespace BrataRen.Farmest
{
    public class UITabNavigation : MonoBehaviour
    {
        public delegate void OnTabSelectedDelegate(string tabId);

        public event OnTabSelectedDelegate OnTabSelected;

        string activeTabID;

        Dictionary<string, UITab> tabDict = new Dictionary<string, UITab>();

        public void Awake()
        {
            var tabs = GetComponentsInChildren<UITab>();

            // ToDictionary throws if two child tabs share an id.
            tabDict = tabs.ToDictionary(item => item.id, item => item);

            if (tabs.Length == 0)
                return;

            // The initial selection only switches the first tab on; the other tabs keep whatever
            // state they already had.
            SetActiveTab(tabs[0].id);

            foreach (var tab in tabs)
            {
                tab.OnClickEvent += OnTabClicked;
            }

            UiUtils.Shop.OnTabChanged += OnTabChanged;
        }

        public void AddListener(OnTabSelectedDelegate listener)
        {
            OnTabSelected += listener;
            OnTabSelected(GetActiveTab());
        }

        public void SetActiveTab(string tabId)
        {
            activeTabID = tabId;

            if (OnTabSelected != null)
                OnTabSelected(tabId);

            // Throws KeyNotFoundException for an id that no child tab carries.
            tabDict[tabId].SetTab(true);
        }

        public string GetActiveTab()
        {
            return activeTabID;
        }

        void OnTabChanged(string id)
        {
            DeactiveAllTabs();
            SetActiveTab(id);
        }

        void OnTabClicked(UITab tab)
        {
            DeactiveAllTabs();
            SetActiveTab(tab.id);
        }

        void DeactiveAllTabs()
        {
            foreach (var item in tabDict)
            {
                item.Value.SetTab(false);
            }
        }

    }
}
