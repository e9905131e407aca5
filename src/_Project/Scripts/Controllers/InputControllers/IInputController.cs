/*
 * Declares the three LeanTouch finger callbacks an input controller receives: down, drag and up.
 */
using Lean;

namespace BrataRen.Farmest
{
    public interface IInputController
    {
        void OnFingerDown(LeanFinger finger);

        void OnFingerDrag(LeanFinger finger);

        void OnFingerUp(LeanFinger finger);
    }
}
