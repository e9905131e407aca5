/*
 * Holds the direction flags that FlyingSeedSystem's sway and spin tweens flip each step, plus an
 * empty flag component.
 */
using Entitas;

namespace BrataRen.Farmest
{
    [Game]
    public class FlyingSeedComponent : IComponent
    {
        public bool directionRight;
        public bool rotationDirection;
    }
    
    [Game]
    public class UnidentifiedSeedComponent : IComponent
    { }
    
}
