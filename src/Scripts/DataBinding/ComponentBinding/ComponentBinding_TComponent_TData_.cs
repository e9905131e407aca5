/*
 * Adds the typed half of a binding. It caches the TComponent on the same GameObject, subscribes to
 * the BindingObject while enabled, and converts each incoming value to TData before handing it to
 * the subclass's OnValueChanged. Values arrive either through the BindingObject's change callback
 * or through OnRefreshComponent, which pulls the cached value after a path or context switch.
 * String values starting with '@' are treated as resource paths: LoadResource turns them into
 * TData, and the result is written back into the context.
 */
using BrataRen.DataBinding.Core;
using UnityEngine;

public abstract class ComponentBinding<TComponent, TData> : ComponentBinding
{
    protected TComponent component;

    protected abstract void OnValueChanged(TData newValue);

    protected override void Awake()
    {
        base.Awake();
        // The component is fetched before ContextPath is assigned, because that setter calls
        // OnRefreshComponent, which reaches OnValueChanged and usually uses component.
        component = GetComponent<TComponent>();
        ContextPath = path;
    }

    protected virtual TData LoadResource(string path)
    {
        return default(TData);
    }

    private TData ProcessPointerPath(string path)
    {
        return LoadResource(path);
    }

    protected virtual void OnBindingValueChangedEvent(System.Object newValue)
    {
        if (newValue is string)
        {
            string newString = newValue as string;
            // For example, '@icons/coin' calls LoadResource('icons/coin') and stores the result at
            // this path. Storing it raises the node's change again with the loaded object, which
            // then takes the normal route below; with the default LoadResource the node receives
            // default(TData).
            if (newString.Length > 0 && newString[0] == '@')
            {
                context.SetValue(this.path, ProcessPointerPath(newString.Substring(1)));
                Debug.Log(string.Format("Processing resource link string: {0} in Context",newValue));
                return;
            }
        }
        TData val;
        // Values that are already TData pass through. Any other value, null included, is converted
        // from the BindingObject's cached copy: an int 3 read by a string binding becomes '3', and
        // null gives default(TData).
        if (newValue is TData)
            val = (TData)newValue;
        else
            val = bindingObject.GetValue<TData>();

        OnValueChanged(val);
    }

    protected virtual void OnEnable()
    {
        if (bindingObject == null)
        {
            Debug.LogWarning("Warning: BindingObject is NULL in object: " + this.gameObject.name);
            SetupBinding();
        }

        // Registering also delivers the current value at once, so an enabled component shows the
        // present data without waiting for a change.
        if (bindingObject != null)
            bindingObject.RegisterValueChangedListener(OnBindingValueChangedEvent);
    }

    protected virtual void OnDisable()
    {
       if (bindingObject == null)
        {
            Debug.LogWarning("Warning: BindingObject is NULL in object: " + this.gameObject.name);
        }
        else
            bindingObject.DeregisterValueChangedListener(OnBindingValueChangedEvent);
    }

    protected override void OnRefreshComponent()
    {
        if (bindingObject != null)
        {
            // Pulls the cached value because SetPath and SetContext, which come before this,
            // notify no listeners.
            OnValueChanged(bindingObject.GetValue<TData>());
        }
    }
}
