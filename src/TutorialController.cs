/*
 * Runs the game's tutorial sequence: tutorials not yet completed are queued at construction, and
 * each starts once all its condition triggers are present in the shared static TutorialContext.
 * Update either steps the active tutorial's coroutine by hand or looks for the next startable one.
 * A finished tutorial adds "after_<id>" and is either completed at once or parked until its
 * completeWhen trigger arrives; completion adds "<id>_completed" and saves. Because these triggers
 * feed OnTriggerAdd, finishing one tutorial can immediately start the next.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BrataRen.Framework.Services;
using BrataRen.Framework.Services.AudioService;

using MenuSystem;

using UnityEngine;

namespace BrataRen.Farmest
{

    public class TutorialController
    {

        public delegate void TutorialStepHandler(string stepId);

        public delegate void TutorialHandler();

        public event TutorialStepHandler OnStepComplete;

        public event TutorialHandler OnComplete;

        /// <summary>
        /// Static, so triggers added by any controller instance, including those seeded in
        /// constructors, are seen by every instance.
        /// </summary>
        public readonly static TutorialContext context = new TutorialContext();

        /// <summary>
        /// Tutorials not yet started, in priority order; CheckAwaitingTutorials removes one when it
        /// becomes the active tutorial.
        /// </summary>
        public readonly List<TutorialData> tutorials;

        public TutorialData activeTutorial;

        public bool isRunning { get; private set; }

        /// <summary>
        /// True only while a button_click tutorial is showing; cleared when its loop ends.
        /// </summary>
        public bool shouldDisableInput { get; private set; }

        private bool _isEnabled;

        /// <summary>
        /// Tutorials whose display has ended but whose completeWhen trigger has not arrived, keyed
        /// by that trigger name, so each name can hold only one tutorial.
        /// </summary>
        private readonly Dictionary<string, TutorialData> awaitingTutorials;

        /// <summary>
        /// Seeds triggers for already completed tutorials and queues the rest in their given order.
        /// The controller is not yet enabled here, so these AddTrigger calls do not reach its
        /// OnTriggerAdd.
        /// </summary>
        public TutorialController(TutorialData[] tutorials)
        {
            awaitingTutorials = new Dictionary<string, TutorialData>();
            this.tutorials = new List<TutorialData>();

            foreach (TutorialData tutorial in tutorials)
            {
                if (tutorial.isCompleted)
                {
                    // completed tutorials
                    // add trigger with <tutorial_id>_completed and after_<tutorial_id>
                    context.AddTrigger(tutorial.id + "_completed");
                    context.AddTrigger("after_" + tutorial.id);
                }
                else
                {
                    // not completed tutorials
                    this.tutorials.Add(tutorial);
                }
            }
        }

        public bool isEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // Skipping an unchanged value keeps the handler from being subscribed twice, which
                // would run OnTriggerAdd twice per trigger.
                if (value == _isEnabled)
                    return;

                if (value)
                {
                    Enable();
                }
                else
                {
                    Disable();
                }
            }
        }

        public void Enable()
        {
            _isEnabled = true;
            context.OnTriggerAdd += OnTriggerAdd;
        }

        public void Disable()
        {
            _isEnabled = false;
            context.OnTriggerAdd -= OnTriggerAdd;
        }

        /// <summary>
        /// deltaTime is not read; each call advances the active tutorial's coroutine by exactly one
        /// step.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (!isEnabled)
                return;

            // With no active tutorial, queued tutorials are checked for a start; once the queue is
            // empty the controller disables itself only if nothing awaits a completion trigger,
            // because those tutorials still need OnTriggerAdd.
            if (activeTutorial != null)
            {
                // one tutorial currently running, execute the loop
                if (activeTutorial.loop != null)
                {
                    // TutorialLoop yields null while waiting, so each MoveNext rechecks once
                    // whether the tutorial was dismissed.
                    activeTutorial.loop.MoveNext();
                }
            }
            else
            {
                // no tutorial currently running
                if (tutorials.Count > 0)
                {
                    // search for a tutorial before Disable
                    CheckAwaitingTutorials();
                }
                else if (awaitingTutorials.Count == 0)
                {
                    // no more tutorials to run, set isDisabled
                    Disable();
                }
            }
        }

        /// <summary>
        /// Runs for every AddTrigger on the shared context while enabled, including repeats of an
        /// existing trigger, since AddTrigger raises the event whether or not the set changed.
        /// </summary>
        private void OnTriggerAdd(string triggerName)
        {
            if (activeTutorial == null)
            {
                // check awaiting tutorials if nothing is currently running
                CheckAwaitingTutorials();
            }

            // check if this trigger releases a tutorial from being awaiting
            if (awaitingTutorials.ContainsKey(triggerName))
            {
                // Completing here adds "<id>_completed", which re-enters this handler and may
                // start further tutorials.
                TutorialData tutorial = awaitingTutorials[triggerName];
                awaitingTutorials.Remove(triggerName);
                // set the tutorial completed
                // this means saving the completion in player data and setting triggers
                CompleteTutorial(tutorial);
            }

            // Runs for every trigger name; only the names matched in EasyTutorialFixes have any
            // effect.
            EasyTutorialFixes(triggerName);
        }

        private void CheckAwaitingTutorials()
        {
            // Scans in queue order and takes the first tutorial whose conditions are all present;
            // the break makes removing it inside the loop harmless.
            for (int i = 0; i < tutorials.Count; i++)
            {
                TutorialData tutorial = tutorials[i];
                bool canStart = CanStart(tutorial);
                if (canStart)
                {
                    activeTutorial = tutorial;
                    tutorials.Remove(tutorial);
                    break;
                }
            }
            if (activeTutorial != null)
            {
                // highlight tutorial found, start it with a delay
                Main.GetInstance().SetInputDisabler(true);
                // Input is blocked for delay seconds and released once the first MoveNext has
                // built and shown the panel.
                LeanTween.delayedCall(activeTutorial.delay,
                    () =>
                    {
                        activeTutorial.loop = TutorialLoop(activeTutorial);
                        activeTutorial.loop.MoveNext();
                        Main.GetInstance().SetInputDisabler(false);
                    }
                );
            }
        }

        /// <summary>
        /// A tutorial with an empty conditions array can start at once; otherwise every condition
        /// must already be a trigger in the context.
        /// </summary>
        private bool CanStart(TutorialData tutorial)
        {
            if (tutorial.isCompleted) return false;
            for (int i = 0; i < tutorial.conditions.Length; i++)
            {
                if (!context.HasTrigger(tutorial.conditions[i]))
                {
                    // missing one of the required triggers to start
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Driven by Update rather than a Unity coroutine runner, so it advances only while the
        /// controller is enabled and Update keeps being called.
        /// </summary>
        private IEnumerator TutorialLoop(TutorialData tutorial)
        {
            if (tutorial.pauseGame)
            {
                // pause game while displaying this tutorial
                Time.timeScale = 0;
            }

            isRunning = true;
            // Popup, highlight, animation, arrow, character and button rects are all placed
            // relative to this canvas rect.
            RectTransform canvasRectTransform = Object.FindObjectOfType<MenuManager>().GetComponent<RectTransform>();

            TutorialPanel panel = TutorialPanel.Show();

            panel.SetTutorialData(activeTutorial);

            // update text
            panel.SetPopupText(tutorial.popupText);

            // update popup
            panel.SetPopupPosition(tutorial.popupRect, canvasRectTransform.rect);

            // update highlights
            if (tutorial.showHighlight)
            {
                foreach (Rect highlightRect in tutorial.highlightRects)
                {
                    panel.SetHighlight(highlightRect, canvasRectTransform.rect, tutorial.highlightTransparency);
                }
            }

            // animation
            panel.SetAnimationActive(tutorial.showAnimation);
            if (tutorial.showAnimation)
            {
                if (tutorial.animation.Equals("pointing_finger"))
                {
                    panel.SetAnimationPosition(tutorial.animationPosition, canvasRectTransform.rect);
                    panel.SetAnimationRotation(tutorial.animationRotation);
                }
                else if (tutorial.animation.Equals("dragging_finger"))
                {
                    panel.SetAnimationRotation(tutorial.animationRotation);
                    panel.SetFingerAnimation(tutorial.animationPosition, tutorial.endAnimationPosition, canvasRectTransform.rect);
                }
            }

            // arrow
            if (tutorial.showArrow)
            {
                panel.SetArrow(tutorial.arrowPosition, tutorial.arrowScale, canvasRectTransform.rect);
            }

            // character
            if (tutorial.showCharacter)
            {
                panel.SetCharacter(tutorial.characterPosition, tutorial.characterScale, canvasRectTransform.rect);
            }

            GameObject[] hiddenUIs = new GameObject[0];

            if (tutorial.hideUI != null)
            {
                hiddenUIs = new GameObject[tutorial.hideUI.Length];
                for (int i = 0; i < hiddenUIs.Length; i++)
                {
                    // GameObject.Find returns only active objects by name; each found object is
                    // deactivated here and reactivated after dismissal.
                    hiddenUIs[i] = GameObject.Find(tutorial.hideUI[i]);
                    hiddenUIs[i].SetActive(false);
                }
            }

            bool finishTutorial = false;
            // Declared unconditionally so the unsubscribes after the wait are harmless when merge
            // or harvest dismissal was not used; removing a handler that was never added to an
            // event does nothing.
            MergeSystem.MergeEventHandler onMerge = () => { finishTutorial = true; };
            HarvestSystem.HarvestEventHandler onHarvest = () => { finishTutorial = true; };

            // dismissal
            if (tutorial.dismissWhen.Equals("tap_anywhere"))
            {
                // tap_anywhere also counts taps on the highlight, while tap_highlight below counts
                // only those.
                panel.OnClickOther += () => { finishTutorial = true; };
                panel.OnClickHighlight += () => { finishTutorial = true; };
            }
            else if (tutorial.dismissWhen.Equals("tap_highlight"))
            {

                panel.OnClickHighlight += () => { finishTutorial = true; };
            }
            else if (tutorial.dismissWhen.Equals("finger_down"))
            {
                panel.OnFingerDown += () => { finishTutorial = true; };
            }
            else if (tutorial.dismissWhen.Equals("button_click"))
            {
                shouldDisableInput = true;
                panel.SetButtonText(tutorial.buttonText);

                // A zero or negative width keeps the panel's own button size and position.
                if (tutorial.buttonRect.size.x > 0)
                {
                    panel.SetButtonSizeAndPosition(tutorial.buttonRect, canvasRectTransform.rect);
                }

                panel.SetButtonState(true);
                panel.OnButtonClick += () => { finishTutorial = true; };
            }
            else if (tutorial.dismissWhen.Equals("merge"))
            {
                MergeSystem.OnMerge += onMerge;
            }
            else if (tutorial.dismissWhen.Equals("harvest"))
            {
                HarvestSystem.OnHarvest += onHarvest;
            }

            // Called with the tutorial id, so Harvest1 and BuildingButton1 apply their fixes as
            // soon as that tutorial is shown.
            EasyTutorialFixes(activeTutorial.id);

            while (!finishTutorial)
            {
                yield return null;
            }
            MergeSystem.OnMerge -= onMerge;
            HarvestSystem.OnHarvest -= onHarvest;

            // cleanup
            isRunning = false;
            // activeTutorial is cleared before the after_ trigger below, so OnTriggerAdd sees no
            // active tutorial and can start the next one right away.
            activeTutorial = null;
            shouldDisableInput = false;

            if (tutorial.pauseGame)
            {
                // restore normal gameplay
                Time.timeScale = 1;
            }

            for (int i = 0; i < hiddenUIs.Length; i++)
            {
                hiddenUIs[i].SetActive(true);
            }

            // check the completion status of the tutorial
            // if no completion event exists its considered completed
            bool shouldComplete = tutorial.completeWhen == null;

            // mark the tutorial done. this is also a condition of other tutorials
            context.AddTrigger("after_" + tutorial.id);

            // Dictionary.Add throws if another awaiting tutorial already uses the same
            // completeWhen name. A completeWhen trigger added earlier does not complete it; only a
            // later AddTrigger of that name does.
            if (!shouldComplete)
            {
                // wait for the completion trigger before completing the tutorial
                awaitingTutorials.Add(tutorial.completeWhen, tutorial);
            }
            else
            {
                // set the tutorial completed, save and set triggers
                CompleteTutorial(tutorial);
            }

            panel.Destroy();

            // Sent whether the tutorial was completed now or left awaiting its trigger.
            AnalyticsUtils.SendTutorialEvent(tutorial.step, tutorial.id, tutorial.type);

        }

        /// <summary>
        /// Used both right after display and later from OnTriggerAdd. Adding "&lt;id&gt;_completed"
        /// can run OnTriggerAdd synchronously and make another tutorial active before the check
        /// below, which then skips OnComplete. Awaiting tutorials are not counted, so OnComplete
        /// can fire while some remain uncompleted.
        /// </summary>
        private void CompleteTutorial(TutorialData tutorial)
        {
            // mark the tutorial completed
            tutorial.isCompleted = true;

            context.AddTrigger(tutorial.id + "_completed");

            PlayerUtils.Save();

            if (OnStepComplete != null)
            {
                OnStepComplete(tutorial.id);
            }

            if (activeTutorial == null && tutorials.Count == 0)
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }
            }
        }

        public string GetActiveTutorial()
        {
            if (activeTutorial != null)
            {
                return activeTutorial.id;
            }
            return null;
        }

        /// <summary>
        /// Adjusts game state for two specific names; any other name does nothing.
        /// </summary>
        private void EasyTutorialFixes(string tutorialName)
        {
            if (tutorialName.Equals("Harvest1"))
            {
                Entitas.Entity[] crops = Entitas.Pools.sharedInstance.game.GetGroup(GameMatcher.Crop).GetEntities();
                foreach (Entitas.Entity crop in crops)
                {
                    if (crop.crop.data.fruitAmount == 0)
                    {
                        // Refills only empty crops to their capacity at the current level;
                        // capacity is indexed from zero, so a level 2 crop takes capacity[1], and
                        // its timer restarts at 0.
                        crop.crop.data.fruitAmount = ConfigUtils.config.crops[crop.crop.data.id].capacity[crop.crop.data.level - 1];
                        crop.crop.data.timer = 0;
                    }
                    if (crop.hasView)
                    {
                        // Refreshes the visual of every crop with a view, filled or untouched.
                        crop.view.controller.gameObject.GetComponent<CropViewController>().UpdateVisual();
                    }
                }
            }
            else if (tutorialName.Equals("BuildingButton1"))
            {
                // Opens the in-game menu when the BuildingButton1 tutorial starts or a trigger of
                // that name is added.
                Main.GetInstance().menuManager.PresentMenu(MenuType.InGame);
            }
        }
    }
}
