/*
 * Serves as the base for each menu in the manager's stack. It keeps the manager passed to Init and
 * the links to the menus presenting it and presented over it. It also tracks whether an appear or
 * disappear transition is under way.
 */
using UnityEngine;

namespace MenuSystem {
	public abstract class Menu : MonoBehaviour {

		[SerializeField]
		private MenuType _type;

		[SerializeField]
		private bool _isOverlay;

		public MenuType type
		{
			get { return _type; }
		}

		public bool isOverlay
		{
			get { return _isOverlay; }
		}

		public bool isAnimating { get; private set; }
		public Menu presentingMenu { get; internal set; }
		public Menu presentedMenu { get; internal set; }
		protected IMenuManager _menuManager { get; private set; }

		internal virtual void Init(IMenuManager menuManager)
		{
			_menuManager = menuManager;
		}

		internal virtual void OnMenuWillAppear() {
			isAnimating = true;
			gameObject.SetActive (true);
		}

		internal virtual void OnMenuWillDisappear() {
			isAnimating = true;
			// A menu covered by an overlay stays active so it remains visible underneath.
			if (presentedMenu != null && presentedMenu.isOverlay)
			{
				return;
			}
			gameObject.SetActive (false);
		}

		internal virtual void OnMenuDidAppear() {
			isAnimating = false;
		}

		internal abstract void Present(System.Action onComplete);

		internal virtual void OnMenuDidDisappear() {
			isAnimating = false;
		}

		internal virtual bool HandleBackButton()
		{
			// The back button is ignored mid-transition and on the root menu; returning false
			// tells the manager the press was not used.
			if (!isAnimating)
			{
				// don't pop the root menu!
				if (_menuManager.rootMenu != this)
				{
					_menuManager.Pop ();
					return true;    
				}
			}
			return false;
		}
	}

}
