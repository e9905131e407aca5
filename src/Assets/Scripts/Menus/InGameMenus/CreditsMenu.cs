/*
 * Credits screen that loads its text from the "Data/credits" resource and scrolls it upward with
 * LeanTween each time it is shown. It closes itself when the scroll ends or when Back is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Entitas;

namespace BrataRen.Farmest
{
    public class CreditsMenu : MenuSystem.Menu
    {
        [SerializeField] Button BackButton;

        [SerializeField] Text Credits;

        RectTransform creditsRectTransform;

        void Awake()
        {
            creditsRectTransform = Credits.GetComponent<RectTransform>();
            
            // Loaded once in Awake, so every later showing reuses the same text.
            Credits.text = Resources.Load<TextAsset>("Data/credits").text;
        }

        void Start()
        {
            BackButton.onClick.AddListener(OnBackButtonClicked);
        }

        void OnEnable()
        {
            // Each showing restarts from y = -12 with the text hidden; after 0.3 seconds
            // LoadCredits reveals it and starts the scroll.
            Credits.gameObject.transform.position = new Vector3(Credits.gameObject.transform.position.x, -12, 0);
            Credits.gameObject.SetActive(false);

            LeanTween.delayedCall(0.3f, LoadCredits);
        }

        void OnDisable()
        {
            LeanTween.cancel(Credits.gameObject);
        }

        void LoadCredits()
        {
            // If the menu was hidden during the 0.3-second wait, nothing is shown or scrolled.
            if (!gameObject.activeInHierarchy)
                return;
            Credits.gameObject.SetActive(true);
            // Moves to y = 60 over 20 seconds, then closes the menu exactly as the Back button
            // does.
            LeanTween.moveY(Credits.gameObject, 60, 20)
                .setOnComplete(OnBackButtonClicked);
        }

        void OnBackButtonClicked()
        {
            // Cancelling first stops a running scroll when the player leaves early.
            LeanTween.cancel(Credits.gameObject);
            GameServices.GetAudioService().PlayEffect("uitap");
            _menuManager.Pop();
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();

            Pools.sharedInstance.game.ReplaceInputStatus("none");
        }

        void OnDestroy()
        {
        }

        internal override void Present(Action onComplete)
        {
            // There is no appear animation: completion is reported at once.
            onComplete();
        }

    }
}
