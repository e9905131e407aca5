using Entitas;

namespace BrataRen.Farmest
{
    // Contain a view controller
    [Game]
    public class ViewComponent : IComponent
    {
        /// <summary>
        /// View systems reach the GameObject through this controller, so it must be set before they
        /// react.
        /// </summary>
        public IViewController controller;
    }
}
