/*
 * Forwards clicks on a list item's main button and optional secondary button as C# events that
 * carry the item itself. Start falls back to a Button on the same object when none is assigned,
 * and skips all wiring if it finds none.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

using BrataRen.Framework;
using BrataRen.DataBinding.UnityComponents;

using BrataRen.DataBinding;


using MenuSystem;
using Entitas;

using UnityEngine.UI.Extensions;

using Lean;


public class ListItemButton : ListItemComponentBinding {

	public delegate void OnClickDelegate(ListItemButton item);
	public event OnClickDelegate OnClickEvent;

	public delegate void OnSecondaryButtonClickDelegate(ListItemButton item);
	public event OnSecondaryButtonClickDelegate OnSecondaryButtonClickEvent;


	public Button button;
	public Button secondaryButton;

	protected override void Start ()
	{
		base.Start ();

		if (button == null)
		{
			button = GetComponent<Button>();
			if (button == null)
			{
				Debug.LogWarning("Couldn't find any button!");
				// Returning here also leaves the secondary button unwired.
				return;
			}
		}

		button.onClick.AddListener(OnClick);

		if (secondaryButton != null)
		{
		    secondaryButton.onClick.AddListener(OnSecondaryButtonClick);	
		}
	}



    private void OnClick() {

		if (OnClickEvent != null)
		{
			// Passing this lets one handler serve many list items.
			OnClickEvent(this);
		}
    }

	private void OnSecondaryButtonClick()
	{
		if (OnSecondaryButtonClickEvent != null)
		{
			OnSecondaryButtonClickEvent(this);
		}
    }
}
