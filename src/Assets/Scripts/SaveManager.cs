/*
 * Autosaves player and world data once the timer passes 30 seconds, but waits while any entity is
 * selected or the input status is "harvester"; Save can also be called directly.
 */
using Entitas;

using BrataRen.Farmest;

using System;

using UnityEngine;

namespace BrataRen.Farmest {
    public class SaveManager : MonoBehaviour
    {
        float timer = 0;
        const float SAVE_THRESHOLD = 30;

        Group selectedGroup;

        void Start() {
            selectedGroup = Pools.sharedInstance.game.GetGroup(GameMatcher.Selected);
        }

        void Update() {
            // Time managment
            timer += Time.deltaTime;

            if(timer > SAVE_THRESHOLD && selectedGroup.count == 0 && Pools.sharedInstance.game.inputStatus.status.Equals("harvester") == false) {
                Save();
            }
        }

        public void Save() {
            if(SessionUtils.sessionData != null) {
                PlayerUtils.Save();
                WorldUtils.Save();

                // The timer is reset only after a real save, so without session data the check
                // retries every frame.
                timer = 0;
            }
        }
    }
}
