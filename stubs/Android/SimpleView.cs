// Stand-in for the Java class com.lt.simpleimage.SimpleView of the Android ad SDK: the mask logo over the game window.
using com.unity3d.player;
using UnityEngine;

namespace com.lt.simpleimage
{
    public class SimpleView
    {
        public SimpleView(Activity activity) { }

        public void Show(Window window) { Debug.Log("ad sdk: mask logo shown"); }
        public void Hide(Window window) { Debug.Log("ad sdk: mask logo hidden"); }
    }
}
