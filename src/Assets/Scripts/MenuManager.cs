/*
 * Keeps a stack of menus linked through presentingMenu and presentedMenu, with activeMenu on top.
 * Start registers each child Menu by type, including inactive ones, and presents the root menu.
 * PresentMenu pushes a menu and runs its transition one frame later, while Pop unlinks the top and
 * switches back at once without calling Present. Escape goes to the active menu's back handler
 * unless a presentation is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MenuSystem {

	public class MenuManager : MonoBehaviour, IMenuManager 
	{
		[SerializeField]
		private Menu _rootMenu;

		public GameObject autoLetterBox;
		public CanvasScaler mainCanvasScaler;

		public Menu rootMenu {
			get { return _rootMenu; }
			private set { _rootMenu = value; }
		}

		public Menu activeMenu { get; private set; }
		public bool isPresenting { get; private set; }

		private Dictionary<MenuType, Menu> _menus = new Dictionary<MenuType, Menu>();

		public void Pop()
		{
			// Pop does nothing while an InGame menu is on top, or when the top menu has nothing
			// under it.
			if (activeMenu.type == MenuType.InGame)
				return;
			
			if (activeMenu.presentingMenu == null)
				return;
			

			var requestedMenu = activeMenu.presentingMenu;
			requestedMenu.presentedMenu = null;
			activeMenu.presentingMenu = null;
			var lastActiveMenu = activeMenu;

			activeMenu = requestedMenu;

			ToggleMenus(lastActiveMenu, requestedMenu, true, null);
		}

		public void PopToRoot()
		{
			// These are the same guards as Pop, checked before each step, so the loop ends instead
			// of spinning on a Pop that does nothing.
			while (activeMenu.type != MenuType.InGame && activeMenu.presentingMenu != null) {
				Pop ();
			}


		}

		public Menu PresentMenu(MenuType type)
		{
			// The dictionary indexer throws for a type with no registered menu, so the null check
			// below only catches a null entry.
			var requestedMenu = _menus[type];
			var presentingMenu = activeMenu;

			if (requestedMenu == null)
			{
				return null;
			}

			if (requestedMenu == activeMenu)
			{
				return null;
			}

			if (presentingMenu != null)
			{
				presentingMenu.presentedMenu = requestedMenu;
			}

			requestedMenu.presentingMenu = activeMenu;
			activeMenu = requestedMenu;

			isPresenting = true;

			// The links and activeMenu change now, but the callbacks wait one frame; isPresenting
			// makes the back button unhandled until Present completes.
			StartCoroutine(PerformAfterFrame(1, () => {
				
				ToggleMenus(presentingMenu, requestedMenu, false, () => {
					isPresenting = false;
				});
			}));

			return requestedMenu;
		}

		public bool HandleBackButton() {
			if (isPresenting) {
				return false;
			}
			return activeMenu.HandleBackButton ();
		}

		private void InitMenus() {
			var menus = GetAllMenus();
			foreach (var item in menus) {
				item.Init(this);
				// Dictionary.Add throws if two child menus share a type.
				_menus.Add(item.type, item);
			}
		}

		private void Awake() {
		}

		private void Update() {
			if (Input.GetKeyDown(KeyCode.Escape))
				HandleBackButton();
		}

		private void Start() {
			InitMenus();
			PresentMenu(rootMenu.type);
		}

		private IList<Menu> GetAllMenus() {
			return GetComponentsInChildren<Menu>(true);
		}

		private void ToggleMenus(Menu presentingMenu, Menu requestedMenu, bool isPop, Action completion)
		{
			if (presentingMenu != null) {
				presentingMenu.OnMenuWillDisappear ();
			}
			requestedMenu.OnMenuWillAppear();
			Action presentAction = () => {
				if (presentingMenu != null) {
					presentingMenu.OnMenuDidDisappear ();
				}
				requestedMenu.OnMenuDidAppear ();
			};
			if(isPop) {
				presentAction();

			} else {
				requestedMenu.Present(() => {
					presentAction();
					if (completion != null) {
						completion ();
					}
				});
			}
		}

		IEnumerator PerformAfterFrame(int count, Action work) {
			for (int i = 0; i < count; i++) {
				yield return null;
			}
			work ();
		}
	}
}
