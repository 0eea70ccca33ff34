using System.Windows.Input;

namespace BelviNo
{
    /// <summary>
    /// Special keyboard functions.
    /// </summary>
    public static class KeyboardTools
    {
        /// <summary>
        /// Allows detection of several keys at once.
        /// </summary>
        /// <param name="modifier">Keys to check.</param>
        /// <returns>If all are down, true; else, false</returns>
        public static bool IsKeyDown(ModifierKeys modifier)
        {
            // True only when every flag in modifier is held; other held modifiers are ignored, and
            // ModifierKeys.None always gives true.
            return (Keyboard.Modifiers & modifier) == modifier;
        }
    }
}
