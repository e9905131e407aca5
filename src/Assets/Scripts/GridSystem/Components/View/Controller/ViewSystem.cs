/*
 * Creates a pooled view for each entity that gains a Prefab component and tears the view down when
 * its View component is removed. SetPool must run before Initialize, which names the container
 * after the pool and subscribes to removals from the View group.
 */
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGenerator;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class ViewSystem : IReactiveSystem, ISetPool, IInitializeSystem
    {
        public TriggerOnEvent trigger { get { return GameMatcher.Prefab.OnEntityAdded(); } }

        readonly Transform rootContainer;
        Transform _container;
        Pool pool;
        Group loadedGroup;

        public ViewSystem(Transform rootContainer)
        {
            this.rootContainer = rootContainer;
        }

        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        public void Initialize()
        {
            _container = new GameObject(pool.metaData.poolName + " Views").transform;
            _container.SetParent(rootContainer);
            loadedGroup = pool.GetGroup(GameMatcher.View);
            loadedGroup.OnEntityRemoved += LoadedGroup_OnEntityRemoved;
        }

        /// <summary>
        /// Receives the removed ViewComponent, so the controller is reset and its object is pooled
        /// even though the entity no longer holds it.
        /// </summary>
        private void LoadedGroup_OnEntityRemoved(Group group, Entity entity, int index, IComponent component)
        {
            var viewComponent = (ViewComponent)component;
            viewComponent.controller.Reset();
            ObjectPool.GetInstance().ReturnObject(viewComponent.controller.gameObject);
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var e in entities)
            {
                var go = ObjectPool.GetInstance().GetObject(e.prefab.name);
                // Passing false keeps the pooled object's local transform instead of its world
                // position.
                go.transform.SetParent(_container, false);
                // Linking comes before Show because the controllers' Show and UpdateVisual read
                // the entity through EntityLink.
                go.Link(e, pool);
                e.AddView(go.GetComponent<IViewController>());
                e.view.controller.Show(false);
            }
        }
    }
}
