/*
 * Acts as a path prefix for every binding beneath it: whenever its own path is set, each child
 * binding's path becomes this path, a dot, and the child's OriginalPath. Its own bound value is
 * ignored.
 */
using BrataRen.DataBinding.Core;
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ListItemComponentBinding : ComponentBinding<ListItemComponentBinding, string>
    {
        protected override void Awake()
        {
            base.Awake();
            // Running this again after the refresh in base.Awake gives the same paths, because
            // each child path is rebuilt from OriginalPath.
            UpdateChildComponents();
        }

        protected override void OnValueChanged(string newValue)
        {
            
        }

        protected override void OnRefreshComponent()
        {
            UpdateChildComponents();
        }

        private void UpdateChildComponents()
        {
            // The true argument includes inactive children, and the result also contains this
            // component, which is skipped below.
            ComponentBinding[] childBindings = transform.GetComponentsInChildren<ComponentBinding>(true);

            foreach (ComponentBinding childBinding in childBindings)
            {
                if (childBinding == this)
                {
                    continue;
                }

                childBinding.Init();

                string bindingPath = this.path + "." + childBinding.OriginalPath;
                childBinding.ContextPath = bindingPath;
            }
        }
    }
}
