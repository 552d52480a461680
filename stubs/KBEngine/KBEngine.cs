// Stand-in for the KBEngine client plugin (not here): events between the game and the plugin, the app, entities and the KBEMain component.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class KBEMain : MonoBehaviour
{
    public KBEngine.KBEngineApp gameapp;

    void Awake() { DontDestroyOnLoad(gameObject); }
    void Start() { initKBEngine(); }

    public virtual void initKBEngine() { gameapp = new KBEngine.KBEngineApp(); }
}

namespace KBEngine
{
    /// <summary>Calls the named method of every object registered for an event, at once.</summary>
    public class Event
    {
        class Handler
        {
            public object target;
            public string method;
        }

        static readonly Dictionary<string, List<Handler>> outs = new Dictionary<string, List<Handler>>();
        static readonly Dictionary<string, List<Handler>> ins = new Dictionary<string, List<Handler>>();

        public static bool registerOut(string eventname, object obj, string funcname) { return Register(outs, eventname, obj, funcname); }
        public static bool registerIn(string eventname, object obj, string funcname) { return Register(ins, eventname, obj, funcname); }
        public static void deregisterOut(object obj) { foreach (List<Handler> l in outs.Values) l.RemoveAll(h => h.target == obj); }
        public static void deregisterIn(object obj) { foreach (List<Handler> l in ins.Values) l.RemoveAll(h => h.target == obj); }
        /// <summary>
        /// The KBEngine plugin queues fired events and delivers them later, fireIn ones on its
        /// network thread and fireOut ones in its update; this stub invokes each handler inside the
        /// fire call, so handlers run before it returns.
        /// </summary>
        public static void fireOut(string eventname, params object[] args) { Fire(outs, eventname, args); }
        public static void fireIn(string eventname, params object[] args) { Fire(ins, eventname, args); }

        static bool Register(Dictionary<string, List<Handler>> events, string name, object obj, string method)
        {
            List<Handler> list;
            if (!events.TryGetValue(name, out list)) events[name] = list = new List<Handler>();
            list.Add(new Handler { target = obj, method = method });
            return true;
        }

        static void Fire(Dictionary<string, List<Handler>> events, string name, object[] args)
        {
            List<Handler> list;
            if (!events.TryGetValue(name, out list)) return;
            foreach (Handler h in list.ToArray())
            {
                MethodInfo m = h.target.GetType().GetMethod(h.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                ParameterInfo[] ps = m == null ? new ParameterInfo[0] : m.GetParameters();
                var values = new object[args.Length];
                try
                {
                    if (m == null || ps.Length != args.Length) throw new ArgumentException();
                    for (int i = 0; i < args.Length; i++)
                        values[i] = args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType);
                }
                catch (Exception)
                {
                    Debug.Log("event " + name + ": " + h.target.GetType().Name + "." + h.method + " does not take these arguments");
                    continue;
                }
                try { m.Invoke(h.target, values); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }

    public class KBEngineApp
    {
        public static KBEngineApp app;
        public int entity_id;
        internal Entity playerEntity;
        internal bool connected;

        public KBEngineApp()
        {
            app = this;
            Event.registerIn("login", this, "login");
        }

        void login(string username, string password, byte[] datas) { Server.Login(this, username); }

        public Entity player() { return playerEntity; }
        public bool isConnect() { return connected; }

        public void destroy()
        {
            connected = false;
            playerEntity = null;
            Event.deregisterIn(this);
        }
    }

    public class Entity
    {
        public int id;
        public object renderObj;
        readonly Dictionary<string, object> defined = new Dictionary<string, object>();

        /// <summary>
        /// The plugin sends this call to the entity's base on the server; this stub only hands it
        /// to Server.Call, which records it and answers nothing.
        /// </summary>
        public void baseCall(string methodname, params object[] arguments) { Server.Call(methodname, arguments); }

        public object getDefinedProperty(string name)
        {
            object value;
            return defined.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>As the plugin does, a defined property is also written into the entity's field of that name.</summary>
        public void setDefinedProperty(string name, object value)
        {
            defined[name] = value;
            FieldInfo field = GetType().GetField(name);
            if (field != null) field.SetValue(this, value);
        }
    }
}
