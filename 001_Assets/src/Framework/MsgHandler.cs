/*
 * Keeps a table from name to delegate and calls the delegate by name through reflection. Handle
 * turns the outcome into a bool, and HandleReturn turns it into a typed value. A name must be
 * registered before it is called; otherwise the call logs a warning and yields null.
 */
using System;
using System.Collections.Generic;

namespace GameMessage
{
    /////////////////////////////////////////////////////////////////////////// class : MsgHandler
    // Messages by name: the program registers a method under a name, the code calls it by that name.
    public static class MsgHandler
    {
        static Dictionary<string, Delegate> s_handlers = new Dictionary<string, Delegate>();

        public static void Register(string name, Delegate handler)
        {
            // Registering the same name again replaces the earlier delegate.
            s_handlers[name] = handler;
        }

        public static bool IsRegistered(string name)
        {
            return s_handlers.ContainsKey(name);
        }

        static object Call(string name, object[] args, out bool found)
        {
            Delegate handler;
            found = s_handlers.TryGetValue(name, out handler);
            if (!found)
            {
                UnityEngine.Debug.LogWarning("MsgHandler: no handler for " + name);
                return null;
            }
            // DynamicInvoke checks the arguments against the delegate's parameters at run time, so
            // a wrong count or type throws instead of returning.
            return handler.DynamicInvoke(args);
        }

        public static bool Handle(string name, params object[] args)
        {
            bool found;
            object result = Call(name, args, out found);
            // A handler that returns a bool gives its own answer. Any other result, or a void
            // handler, gives whether the name was found, so an unregistered name gives false.
            if (result is bool)
            {
                return (bool)result;
            }
            return found;
        }

        public static T HandleReturn<T>(string name, params object[] args)
        {
            bool found;
            object result = Call(name, args, out found);
            // A null result or a value of another type gives default(T), so an unregistered name
            // looks the same as a handler that returned null.
            if (result is T)
            {
                return (T)result;
            }
            return default(T);
        }
    }
}
