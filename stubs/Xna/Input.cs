// Stand-in for XNA Framework 3.1: the keyboard is standard input, one line a frame holding the names
// of the keys held down during that frame, separated by spaces. No game pad is connected.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys { Enter = 13, Escape = 27, Space = 32, Left = 37, Up = 38, Right = 39, Down = 40, F11 = 122 }

    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        private readonly Keys[] _pressedKeys;

        public KeyboardState(params Keys[] keys)
        {
            _pressedKeys = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return _pressedKeys != null && Array.IndexOf(_pressedKeys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }

    public static class Keyboard
    {
        private static KeyboardState _state;

        public static KeyboardState GetState()
        {
            return _state;
        }

        /// <summary>
        /// Names that are no key are passed over.
        /// </summary>
        internal static void SetState(string line)
        {
            List<Keys> keys = new List<Keys>();
            foreach (string name in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                Keys key;
                if (Enum.TryParse(name, out key) && Enum.IsDefined(key))
                {
                    keys.Add(key);
                }
            }
            _state = new KeyboardState(keys.ToArray());
        }
    }

    public struct GamePadButtons
    {
        public ButtonState Back { get { return ButtonState.Released; } }
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons { get { return new GamePadButtons(); } }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState();
        }
    }
}
