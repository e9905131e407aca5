/*
 * Shows a minimal screenshot-share menu whose close button logs an analytics event, plays the
 * close sound and pops the menu stack. It presents with no transition, and the close listener
 * added in Start is removed in OnDestroy.
 */
using MenuSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShareScreenshotMenu : Menu
{
    public Button CloseButton;

    // Use this for initialization
    void Start()
    {
        CloseButton.onClick.AddListener(onCloseButtonClicked);
    }

    public void onCloseButtonClicked()
    {
        BrataRen.Farmest.AnalyticsUtils.SendUIEvent("close", "screenshotshare_menu");
        GameServices.GetAudioService().PlayEffect("uiclose");
        _menuManager.Pop();
    }

    // how the menu should transition into view
    internal override void Present(System.Action onComplete)
    {
        onComplete();
    }

    private void OnDestroy()
    {
        CloseButton.onClick.RemoveListener(onCloseButtonClicked);
    }
}
