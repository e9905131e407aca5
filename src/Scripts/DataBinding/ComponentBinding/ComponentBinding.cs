/*
 * Connects a Unity component to one path in a Context. On Awake it finds a Context, taken from a
 * parent binding or a parent Context component, and creates a BindingObject that listens to that
 * path. Assigning ContextPath or ComponentContext later moves that BindingObject to the new path
 * or context, then calls OnRefreshComponent so a subclass can read the value again. Init records
 * the inspector path once so that later path rewrites can be built from it.
 */
using BrataRen.DataBinding.Core;
using UnityEngine;

public class ComponentBinding : MonoBehaviour
{
    /// <summary>
    /// Path as it was when Init first ran. ContextPath never changes it, so
    /// ListItemComponentBinding can rebuild child paths from it.
    /// </summary>
    protected string origPath;
    public string path;
    protected BrataRen.DataBinding.Core.Context context = null;

    protected BrataRen.DataBinding.Core.BindingObject bindingObject;

    protected ComponentBinding parentComponent = null;

    private bool isInitialized = false;

    protected virtual void Awake()
    {
        ResolveContext();
        SetupBinding();
    }

    public void Init()
    {
        // Only the first call records origPath. For example, a child with path 'name' under an
        // item at '3' becomes '3.name'; when the item moves to '5', OriginalPath still gives
        // 'name', so the result is '5.name' rather than '5.3.name'.
        if (isInitialized)
        {
            return;
        }

        origPath = path;

        isInitialized = true;
    }

    protected void SetupBinding()
    {
        // Without a context no binding is made. Assigning ComponentContext or enabling the
        // component calls this again.
        if(context != null)
        {
            bindingObject = new BindingObject();
            bindingObject.Init(path, ComponentContext);
        }
    }

    protected virtual void Start()
    {

    }

    protected void ResolveContext()
    {
        // A context already assigned is kept rather than searched for, for example one set by
        // ListComponentBinding on an item that is still inactive.
        if(ComponentContext != null)
        {
            return;
        }

        // GetComponentInParent also checks this GameObject, so the binding found may be this one,
        // whose context is still null; the Context search below covers that case.
        parentComponent = GetComponentInParent<ComponentBinding>();
        if (parentComponent)
        {
            context = parentComponent.context;
        }

        if (context == null)
        {
            context = GetComponentInParent<Context>();
        }

        if (context == null)
        {
            Debug.LogWarning(string.Format("Error: Unable to find context object in item: {0} ", this.gameObject.name));
        }
    }

    protected virtual void OnRefreshComponent()
    {
    }

    public string ContextPath
    {
        get
        {
            return path;
        }

        set
        {
            // Null or empty values are ignored entirely: the old path stays and no refresh
            // happens.
            if (!string.IsNullOrEmpty(value))
            {
                path = value;

                if (bindingObject != null)
                {
                    bindingObject.SetPath(path);
                }

                OnRefreshComponent();
            }
        }
    }

    public Context ComponentContext
    {
        get
        {
            return context;
        }

        set
        {
            context = value;

            // An existing binding moves its listener to the new context; otherwise SetupBinding
            // creates one, which it does only when the new context is not null.
            if (bindingObject != null)
            {
                this.bindingObject.SetContext(this.context);
            }
            else
            {
                SetupBinding();
            }

            OnRefreshComponent();
        }
    }

    public string OriginalPath
    {
        get { return origPath; }
    }
}
