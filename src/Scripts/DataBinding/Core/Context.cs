/*
 * Stores bound data as a tree of DataNodes addressed by dot-separated paths such as
 * 'shop.items.0.price', under a root created on first use. Values enter through SetValue, or by
 * copying the public fields of objects with LoadObjectIntoContext, and each node change is pushed
 * to the listeners registered for its path. ContextManager maps context names to Context
 * components and fills that map by scanning the scene. Lookups create missing nodes along the way,
 * so a path can be listened to before it has a value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BrataRen.DataBinding.Core
{
    // The data-structure that allows binding data together with UI-Elements
    [System.Serializable]
    public class Context : MonoBehaviour
    {
        [SerializeField]
        private string contextName = null;

        private DataNode root = null;

        public void Init()
        {

        }
        public string ContextName { get { return contextName; } }
        /// <summary>
        /// The root's own id is never matched, because lookups start at its children; the first
        /// path segment therefore names a child of the root.
        /// </summary>
        public DataNode Root { get { if (root == null) { root = new DataNode("context." + contextName, null); } return root; } }

        public DataNode GetDataNode(string path)
        {
            return Root.FindDataNode(path);
        }

        public virtual void SetValue(string path, System.Object value)
        {
            var node = Root.FindDataNode(path);
            if (node == null) return;

            node.SetValue(value);
        }

        public virtual T GetValue<T>(string path)
        {
            var node = Root.FindDataNode(path);
            if (node == null) return default(T);

            return node.GetValue<T>();
        }

        public virtual System.Object GetValue(string path)
        {
            return Root.FindDataNode(path).GetValue();
        }

        /// <summary>
        /// Binding a path that has no value yet creates its node and returns null; the listener
        /// fires once a later SetValue fills that node.
        /// </summary>
        public virtual System.Object RegisterListener(string path, Action<System.Object> onValueChanged)
        {
            var node = Root.FindDataNode(path);
            if (node == null)
            {
                Debug.LogError("Error: Can't bind listener as data object doesn't exist.");
                return null;
            }

            node.OnValueChanged += onValueChanged;
            return node.GetValue();
        }

        public virtual void DeregisterListener(string path, Action<System.Object> onValueChange)
        {
            var node = Root.FindDataNode(path);
            if (node == null)
            {
                Debug.LogError("Error: Can't unbind listener as data object doesn't exist.");
            }

            node.OnValueChanged -= onValueChange;
        }

        /// <summary>
        /// Each object goes under its index. Path 'Items' with two objects writes
        /// 'items.0.&lt;field&gt;' and 'items.1.&lt;field&gt;', because LoadObjectIntoContext
        /// lowercases the whole path.
        /// </summary>
        public void LoadObjectsIntoContext(string path, object[] objects)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                LoadObjectIntoContext(path + "." + i, objects[i]);
            }
        }

        public void LoadObjectIntoContext(string path, object data)
        {
            Type classType = data.GetType();

            // GetFields with no arguments returns only public fields, so properties and private
            // fields are not copied.
            FieldInfo[] fields = classType.GetFields();

            foreach (FieldInfo fieldData in fields)
            {
                object objData = fieldData.GetValue(data);

                // Null fields are skipped, so their nodes keep whatever value they had before.
                if (objData == null)
                {
                    continue;
                }

                // Need to convert to lowercase because of Unity's quirk, where attributes on a custom class are
                // automatically converted to lowercase.
                string fieldPath = (path + "." + fieldData.Name).ToLower();

                // Collections other than strings are split into one node per element. Anything
                // else, nested class objects included, is stored whole as a single value.
                if (!objData.GetType().IsPrimitive && objData is IEnumerable && !(objData is string))
                {
                    StoreEnumerableInContext(fieldPath, objData, fieldData);
                }
                else
                {
                    StoreFieldInContext(fieldPath, objData);
                }
            }
        }

        private void StoreFieldInContext(string path, object data)
        {
            SetValue(path, data);
        }

        private void StoreEnumerableInContext(string path, object data, FieldInfo fieldInfo)
        {
            string elementPath = string.Empty;
            IEnumerable enumerable = data as IEnumerable;

            int index = 0;

            // Each element is stored as one value at 'field.N' with N counting from 0, and is not
            // walked into further. A field 'tags' holding ['a','b'] writes 'tags.0'='a' and
            // 'tags.1'='b'. Nodes at indexes beyond the current count are left as they were.
            foreach (object element in enumerable)
            {
                elementPath = path;
                elementPath += "." + index;

                StoreFieldInContext(elementPath, element);
                index++;
            }
        }
    }
}

namespace BrataRen.DataBinding.Core
{
    /// <summary>
    /// Process-wide registry that maps context names to Context components. The instance is created
    /// on first access to Inst.
    /// </summary>
    public class ContextManager
    {
        private static ContextManager contextManager = null;

        private Dictionary<string, Context> registeredContexts = new Dictionary<string, Context>();

        public void Init()
        {
            RegisterAllContexts();
        }

        /// <summary>
        /// The first context registered for an id wins; a later one with the same name is refused
        /// with a warning and false.
        /// </summary>
        public bool RegisterContext(string id, Context context)
        {
            if (registeredContexts.ContainsKey(id))
            {
                Debug.LogWarning(string.Format("Warning: Context with id: {0} has already been registered.", id));
                return false;
            }

            registeredContexts.Add(id, context);

            return true;
        }

        private void RegisterAllContexts()
        {
            // FindObjectsOfType returns only active objects, so a Context on an inactive
            // GameObject is left out until a later scan.
            Context[] allContexts = GameObject.FindObjectsOfType<Context>();

            foreach (Context context in allContexts)
            {
                Debug.Log(string.Format("Found and registered context with name: {0} in ContextManager", context.ContextName));
                RegisterContext(context.ContextName, context);
            }
        }

        public bool DeregisterContext(string id)
        {
            if (!registeredContexts.ContainsKey(id))
            {
                Debug.LogWarning(string.Format("Warning: Context with id: {0} has not been registered.", id));
                return false;
            }

            registeredContexts.Remove(id);

            return true;
        }

        public Context this[string id]
        {
            get
            {
                // A missing id triggers a full scene rescan; if the id is still absent, the result
                // is null.
                if (!registeredContexts.ContainsKey(id))
                {
                    RegisterAllContexts();
                    if (!registeredContexts.ContainsKey(id))
                        return null;
                }

                return registeredContexts[id];
            }
        }

        public static ContextManager Inst
        {
            get
            {
                if (contextManager == null)
                {
                    contextManager = new ContextManager();
                }

                return contextManager;
            }
        }
    }
}

namespace BrataRen.DataBinding.Core
{
    /// <summary>
    /// One segment of a context path. It holds a value, its child nodes and the change callback
    /// that Context attaches listeners to.
    /// </summary>
    public class DataNode
    {
        [SerializeField]
        private string nodeId;

        private object value;
        private DataNode parent = null;
        private List<DataNode> children = new List<DataNode>();

        private Type typeInfo = null;
        public Action<object> OnValueChanged;

        private string pathSeparator = ".";
        public DataNode(string nodeId, DataNode parent)
        {
            this.nodeId = nodeId;
            this.parent = parent;
        }

        public string NodeId { get { return nodeId; } }

        public void SetValue(object value)
        {
            // Values equal under object.Equals are ignored. Setting a boxed 5 on a node holding 5
            // fires no callback, but a new array with the same items still fires, because arrays
            // compare by reference.
            if (object.Equals(this.value, value))
                return;

            this.value = value;
            this.typeInfo = this.value == null ? null : this.value.GetType();

            if (OnValueChanged != null)
            {
                OnValueChanged(value);
            }
        }

        public object GetValue()
        {
            return value;
        }

        public T GetValue<T>()
        {
            try
            {
                // Values already of type T are returned as they are, null gives default(T), and
                // anything else goes through Convert.ChangeType. Only InvalidCastException is
                // rewrapped with the node id; a FormatException, for example from 'abc' read as
                // int, passes through unchanged.
                if (value is T) 
                {
                    return (T)value;
                }

                if (value == null)
                {
                    return default(T);
                }

                return (T)(Convert.ChangeType(value, typeof(T)));
            }
            catch (InvalidCastException)
            {
                throw new InvalidCastException(String.Format("Can't cast value '{0}' of node '{1}' to type '{2}'", value, nodeId, typeof(T)));
            }
        }

        /// <summary>
        /// Walks the stored collection to the element at index, so the cost grows with index. A
        /// non-collection or an index past the end gives null. A stored string counts as a
        /// collection of chars.
        /// </summary>
        public object GetValue(int index)
        {
            if (value is IEnumerable)
            {
                int i = 0;
                IEnumerable enumerable = value as IEnumerable;

                foreach(object element in enumerable)
                {
                    if(i == index)
                    {
                        return element;
                    }
                    i++;
                }
            }


            return null;
        }

        /// <summary>
        /// Splits off the first segment and recurses: 'a.b.c' finds child 'a', then 'b.c' inside
        /// it, then 'c'. A trailing dot ends the walk, so 'a.' returns 'a'.
        /// </summary>
        public DataNode FindDataNode(string path)
        {
            int separatorIndex = path.IndexOf(pathSeparator);

            string myPath = path;
            string nextPath = string.Empty;

            if(separatorIndex >= 0)
            {
                myPath = path.Substring(0, separatorIndex);
                nextPath = path.Substring(separatorIndex + 1);
            }

            DataNode child = GetChildNode(myPath);

            if (child == null)
                return null;

            return string.IsNullOrEmpty(nextPath) ? child : child.FindDataNode(nextPath);
        }

        private DataNode GetChildNode(string childId)
        {
            DataNode result = null;
            for (int i = 0; i < children.Count; i++)
            {
                DataNode child = children[i];
                if (child.NodeId == childId)
                {
                    result = child;
                    break;
                }
            }

            // Missing children are created, so every lookup succeeds and builds the path as it
            // goes.
            if (result == null)
            {
                return CreateChild(childId);
            }
            return result;
        }

        private DataNode CreateChild(string childId)
        {
            DataNode child = new DataNode(childId, this);

            children.Add(child);
            return child;
        }
    }
}
