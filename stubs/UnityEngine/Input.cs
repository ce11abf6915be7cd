// Stand-ins for Unity's Screen and Input (pointer position and touches, which the host sets; there
// is no device).
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>The screen's size in pixels; the host may change it.</summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        /// <summary>Where the pointer is, in screen pixels; the host sets it as it moves the pointer.</summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>The fingers on the screen this frame; the host sets them, none by default.</summary>
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }
}
