/*
 * In-memory named key-value stores behind one shared Context. ContextBuilder fills a dictionary
 * between BeginContext and EndContext and registers it under its name, and GetData reads a value
 * back. ContextInitializer replaces the shared instance with an empty one.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Context
{
    public class Context
    {
        private static Context instance = new Context();

        private readonly Dictionary<string, Dictionary<string, object>> contexts = new Dictionary<string, Dictionary<string, object>>();

        public static Context GetInstance()
        {
            return instance;
        }

        public object GetData(string contextName, string key)
        {
            Dictionary<string, object> context;
            object data;
            // Returns null for a missing context, for a missing key, and for a stored null alike.
            if (contexts.TryGetValue(contextName, out context) && context.TryGetValue(key, out data))
            {
                return data;
            }
            return null;
        }

        internal void SetContext(string contextName, Dictionary<string, object> data)
        {
            // A context with the same name is replaced whole, not merged.
            contexts[contextName] = data;
        }

        internal static void Reset()
        {
            // Anyone still holding the old instance from GetInstance keeps reading the old data.
            instance = new Context();
        }
    }

    public class ContextBuilder
    {
        private string contextName;
        private Dictionary<string, object> data;

        public static ContextBuilder Create()
        {
            return new ContextBuilder();
        }

        public ContextBuilder BeginContext(string contextName)
        {
            this.contextName = contextName;
            // BeginContext must come before PutData, which writes into this dictionary; PutData
            // with an existing key overwrites its value.
            data = new Dictionary<string, object>();
            return this;
        }

        public ContextBuilder PutData(string key, object value)
        {
            data[key] = value;
            return this;
        }

        public void EndContext()
        {
            // The dictionary is registered by reference, so PutData after EndContext without a new
            // BeginContext changes the stored context.
            Context.GetInstance().SetContext(contextName, data);
        }
    }

    public static class ContextInitializer
    {
        public static void Initialize()
        {
            Context.Reset();
        }
    }
}
