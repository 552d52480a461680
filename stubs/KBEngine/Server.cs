// Stand-in for the KBEngine game server (not here): it accepts any login, makes the player's entity and records what the client calls; it sends nothing back by itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBEngine
{
    public static class Server
    {
        /// <summary>The defined properties of a new account.</summary>
        static Dictionary<string, object> NewAccount()
        {
            return new Dictionary<string, object>
            {
                { "limited_offer_time", 0.0 },
                { "now_time", (double)DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
                { "avatar_array", new List<object> { new Dictionary<string, object> { { "name", "captain" } } } },
                // A new account owns the default ship, the first of the game's ship names.
                { "list_av", new List<string> { "ship_ca_01" } },
                { "register", 0 },
                { "daily", 1 },
            };
        }

        /// <summary>Every call the client made, as "method(arg, arg)".</summary>
        public static readonly List<string> calls = new List<string>();
        static int lastId;

        /// <summary>While false the server is unreachable: a login gets no answer.</summary>
        public static bool online = true;

        internal static void Login(KBEngineApp app, string username)
        {
            Debug.Log("server <- login(" + username + ")");
            if (!online) return;
            Entity account = Make(app, "KBEngine.Account");
            foreach (KeyValuePair<string, object> p in NewAccount()) account.setDefinedProperty(p.Key, p.Value);
            app.connected = true;
        }

        internal static void Call(string method, object[] args)
        {
            string call = method + "(" + string.Join(", ", args) + ")";
            calls.Add(call);
            Debug.Log("server <- " + call);
        }

        /// <summary>The connection drops; the client logs in again on its own.</summary>
        public static void Drop()
        {
            KBEngineApp.app.connected = false;
            Debug.Log("server: connection dropped");
        }

        /// <summary>The player's entity becomes an Avatar, as when a game has started.</summary>
        public static Entity MakeAvatar() { return Make(KBEngineApp.app, "KBEngine.Avatar"); }

        /// <summary>The game owns the entity classes; they are found by name.</summary>
        static Entity Make(KBEngineApp app, string className)
        {
            Type type = null;
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies()) type = type ?? a.GetType(className);
            var entity = (Entity)Activator.CreateInstance(type);
            entity.id = ++lastId;
            app.playerEntity = entity;
            app.entity_id = entity.id;
            return entity;
        }
    }
}
