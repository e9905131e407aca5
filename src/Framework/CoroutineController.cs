/*
 * Lets code that is not a MonoBehaviour start coroutines by running them on a GameObject with an
 * empty runner component, made on the first call.
 */
using System.Collections;
using UnityEngine;

namespace BrataRen.Framework.CoroutineController
{
    public interface ICoroutineController
    {
        void StartCoroutine(IEnumerator routine);
    }

    public class CoroutineControllerImpl : ICoroutineController
    {
        private CoroutineRunner runner;

        public void StartCoroutine(IEnumerator routine)
        {
            // In Unity, a destroyed runner also compares equal to null, so a new one is made.
            if (runner == null)
            {
                runner = new GameObject("CoroutineController").AddComponent<CoroutineRunner>();
            }
            runner.StartCoroutine(routine);
        }

        private class CoroutineRunner : MonoBehaviour
        {
        }
    }
}
