// Stands in for Unity's engine: its player loop, driven by the host (the console example and the tests). This is the
// only API of the stand-in that Unity does not have.
namespace UnityEngine
{
    public static class PlayerLoop
    {
        public static void SetPersistentDataPath(string path)
        {
            Application.m_PersistentDataPath = path;
            PlayerPrefs.Reload();
        }

        // One frame: Time, input, canvases, pending Start calls, Update, coroutines waiting for a frame or for
        // seconds, LateUpdate, coroutines waiting for the end of the frame, then the objects destroyed in it.
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            Canvas.UpdateCanvases();
            Engine.RunStarts();
            Engine.RunUpdate("Update");
            Engine.RunCoroutines();
            Engine.RunUpdate("LateUpdate");
            Engine.RunEndOfFrame();
            Engine.RunDestroys();
        }

        public static void Pause() { Engine.Broadcast("OnApplicationPause", true); }

        public static void Resume() { Engine.Broadcast("OnApplicationPause", false); }

        // OnApplicationQuit, then every scene object is destroyed (OnDisable, OnDestroy), then PlayerPrefs are saved.
        public static void Quit()
        {
            Engine.BroadcastQuit();
            Engine.DestroyScene();
            PlayerPrefs.Save();
        }

        // Forgets the scene without callbacks, the Resources cache, Time and Input; PlayerPrefs are read again.
        public static void Reset()
        {
            Engine.ForgetScene();
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
        }

        public static void SetPointer(Vector2 screenPosition, bool down)
        {
            Input.requestedPosition = screenPosition;
            Input.requestedDown = down;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Input.requestedKeys.Add(key);
            else Input.requestedKeys.Remove(key);
        }
    }
}
