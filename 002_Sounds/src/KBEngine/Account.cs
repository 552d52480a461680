using System.Collections.Generic;

namespace KBEngine
{
    /// <summary>
    /// The player's account entity. The plugin writes its defined properties into the fields of the
    /// same name.
    /// </summary>
    public class Account : Entity
    {
        public List<object> avatar_array;
        public List<string> list_av;

        public bool isRegister()
        {
            return (int)getDefinedProperty("register") == 1;
        }

        /// <summary>
        /// Whether today's daily bonus is still to be taken.
        /// </summary>
        public bool daily()
        {
            return (int)getDefinedProperty("daily") == 1;
        }

        /// <summary>
        /// currency: 1 for gold, 0 for silver.
        /// </summary>
        public void buyShip(string key, int currency)
        {
            baseCall("buyShip", key, currency);
        }

        public void updateShip(int ship, int system)
        {
            baseCall("updateShip", ship, system);
        }

        public void selectAvatarGame(int ship)
        {
            baseCall("selectAvatarGame", ship);
        }
    }
}
