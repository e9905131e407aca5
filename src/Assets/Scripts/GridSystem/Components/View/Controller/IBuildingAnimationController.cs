/*
 * Contract a building view meets: three animation states, refresh from an entity, sorting order.
 */
using Entitas;

namespace BrataRen.Farmest
{
    public interface IBuildingAnimationController
    {
        void Idle();

        void Ready();

        void Crafting();

        void UpdateVisual(Entity e);

        void SetSortingLayer(int sortingOrder);
    }
}
