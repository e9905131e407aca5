/*
 * Creates a scene object whose component forwards Unity's application messages: pause to any
 * number of listeners, quit to the one callback given to Attach. Attach must run before the static
 * listener methods, which act on the instance it stores.
 */
using System;
using UnityEngine;

namespace BrataRen.Framework.SceneAttach
{
    public class SceneAttachment : MonoBehaviour
    {
        private static SceneAttachment current;

        private Action<bool> pauseListeners;
        private Action quitListener;

        internal static void Attach(Action onQuit)
        {
            current = new GameObject("SceneAttachment").AddComponent<SceneAttachment>();
            current.quitListener = onQuit;
        }

        public static void AddPauseListener(Action<bool> listener)
        {
            current.pauseListeners += listener;
        }

        public static void RemovePauseListener(Action<bool> listener)
        {
            current.pauseListeners -= listener;
        }

        private void OnApplicationPause(bool paused)
        {
            if (pauseListeners != null)
            {
                pauseListeners(paused);
            }
        }

        private void OnApplicationQuit()
        {
            quitListener();
        }
    }
}
