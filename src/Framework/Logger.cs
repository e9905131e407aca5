/*
 * Hands out per-type log writers that send messages to the Unity console, prefixed with the owner
 * type's name in brackets, and drop every message when the writer was created disabled.
 */
using System;
using UnityEngine;

namespace BrataRen.Framework.Logger
{
    public static class GGLogger
    {
        public static LogWriter GetLogWriter(Type owner, bool enabled)
        {
            return new LogWriter(owner, enabled);
        }
    }

    public class LogWriter
    {
        private readonly string tag;
        private readonly bool enabled;

        public LogWriter(Type owner, bool enabled)
        {
            // For example, an owner type named StoreManager gives messages starting with
            // "[StoreManager] ".
            tag = "[" + owner.Name + "] ";
            this.enabled = enabled;
        }

        public void Info(string message)
        {
            if (enabled)
            {
                Debug.Log(tag + message);
            }
        }
    }
}
