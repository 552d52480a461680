// Stand-in for the Java class com.unity3d.player.UnityPlayer of Unity's Android player: the current activity and UnitySendMessage.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();

        /// <summary>Java to game: the named object gets the message with the text.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            GameObject target = GameObject.Find(gameObjectName);
            if (target != null) target.SendMessage(methodName, message);
        }
    }

    public class Activity
    {
        readonly Window window = new Window();

        public Window getWindow() { return window; }
        public void runOnUiThread(AndroidJavaRunnable runnable) { runnable(); }
    }

    public class Window { }
}
