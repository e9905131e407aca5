/*
 * Holds one listener on a Context node plus a local copy of that node's value, and forwards each
 * change to the callbacks added through RegisterValueChangedListener. Init must run first, because
 * SetPath and SetContext deregister from the context that Init stored. Reads go through GetValue,
 * which converts the cached value to the requested type with Convert.ChangeType.
 */
using BrataRen.DataBinding.Core;
using System;
using UnityEngine;

namespace BrataRen.DataBinding.Core
{
    public class BindingObject
    {
        /// <summary>
        /// Multicast delegate of component callbacks, invoked both on node changes and on each new
        /// registration.
        /// </summary>
        private Action<object> OnValueChangedEvent;
        public string path;
        private Context targetContext;
        /// <summary>
        /// Last value seen from the node. It is filled by RegisterListener's return value and by
        /// each change callback, and stays null until the node holds a value.
        /// </summary>
        private object value;

        public bool isInited { get; private set; }
        
        public void Init(string path, Context context)
        {
            this.path = path;
            this.targetContext = context;
            // RegisterListener returns the node's present value, so the cache is filled without
            // waiting for a change.
            this.value = targetContext.RegisterListener(path, OnValueChanged);
            this.isInited = true;
        }

        public void SetPath(string path)
        {
            // Deregistration uses the old path still held in this.path, so the old node stops
            // calling back. The new node's value replaces the cache, but no listener is told here.
            targetContext.DeregisterListener(this.path, OnValueChanged);
            this.path = path;
            this.value = targetContext.RegisterListener(this.path, OnValueChanged);
        }

        public void SetContext(Context context)
        {
            this.targetContext.DeregisterListener(this.path, OnValueChanged);
            this.targetContext = context;
            this.value = this.targetContext.RegisterListener(this.path, OnValueChanged);
        }

        public T GetValue<T>()
        {
            try
            {
                if(value == null)
                {
                    return default(T);
                }

                return (T)(GetValue(typeof(T)));
            }
            catch (InvalidCastException)
            {
                throw new InvalidCastException(String.Format("Can't cast value '{0}' of binding '{1}' to type '{2}'", value, path, typeof(T)));
            }
        }

        public object GetValue(System.Type type)
        {
            if(value == null)
            {
                // Null becomes the type's default: 0 for int, false for bool and null for
                // reference types.
                return type.IsValueType? Activator.CreateInstance(type) : null;
            }

            try
            {
                // For example, a cached '12' asked for as int gives 12. A cached 'abc' throws
                // FormatException, which is logged and turned into 0.
                return Convert.ChangeType(value, type);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                return type.IsValueType? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>
        /// Callback handed to the node. It updates the cache before notifying, so listeners that
        /// call GetValue read the new value.
        /// </summary>
        protected void OnValueChanged(object value)
        {
            this.value = value;
            if (OnValueChangedEvent != null)
            {
                OnValueChangedEvent(value);
            }
        }

        public void RegisterValueChangedListener(Action<object> onValueChanged)
        {
            OnValueChangedEvent += onValueChanged;

            // The whole delegate is invoked, so every listener already registered receives the
            // current value again, not only the one just added.
            if (OnValueChangedEvent != null)
            {
                OnValueChangedEvent(value);
            }
        }

        public void DeregisterValueChangedListener(Action<object> onValueChanged)
        {
            // Removing a delegate that was never added leaves the invocation list unchanged.
            OnValueChangedEvent -= onValueChanged;
        }
    }
}
