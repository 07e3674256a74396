// Stand-in for XNA Game Studio 3.1: game pads, read from standard input. Each line is
// "[N:] token token ...", N the pad 1..4 (pad 1 when left out); a token is a Buttons name or an
// axis LX=, LY=, RX=, RY=, LT=, RT= with a value in -1..1. A line holds that pad's state until
// the next line for that pad; a line with no tokens releases it, and the token "off" unplugs
// the pad until its next line. One line is taken per frame.
// Pad 1 is connected from the start; pads 2 to 4 connect when a line first names them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using ButtonFlags = Microsoft.Xna.Framework.Input.Buttons;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftStick = 64,
        RightStick = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        BigButton = 2048,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768,
        LeftThumbstickLeft = 0x200000,
        RightTrigger = 0x400000,
        LeftTrigger = 0x800000,
        RightThumbstickUp = 0x1000000,
        RightThumbstickDown = 0x2000000,
        RightThumbstickRight = 0x4000000,
        RightThumbstickLeft = 0x8000000,
        LeftThumbstickUp = 0x10000000,
        LeftThumbstickDown = 0x20000000,
        LeftThumbstickRight = 0x40000000
    }

    public struct GamePadButtons
    {
        private ButtonFlags buttons;

        internal GamePadButtons(ButtonFlags buttons)
        {
            this.buttons = buttons;
        }

        public ButtonState A { get { return Get(ButtonFlags.A); } }
        public ButtonState B { get { return Get(ButtonFlags.B); } }
        public ButtonState X { get { return Get(ButtonFlags.X); } }
        public ButtonState Y { get { return Get(ButtonFlags.Y); } }
        public ButtonState Start { get { return Get(ButtonFlags.Start); } }
        public ButtonState Back { get { return Get(ButtonFlags.Back); } }
        public ButtonState LeftShoulder { get { return Get(ButtonFlags.LeftShoulder); } }
        public ButtonState RightShoulder { get { return Get(ButtonFlags.RightShoulder); } }

        private ButtonState Get(ButtonFlags button)
        {
            return StateOf(buttons, button);
        }

        internal static ButtonState StateOf(ButtonFlags buttons, ButtonFlags button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadDPad
    {
        private ButtonFlags buttons;

        internal GamePadDPad(ButtonFlags buttons)
        {
            this.buttons = buttons;
        }

        public ButtonState Up { get { return Get(ButtonFlags.DPadUp); } }
        public ButtonState Down { get { return Get(ButtonFlags.DPadDown); } }
        public ButtonState Left { get { return Get(ButtonFlags.DPadLeft); } }
        public ButtonState Right { get { return Get(ButtonFlags.DPadRight); } }

        private ButtonState Get(ButtonFlags button)
        {
            return GamePadButtons.StateOf(buttons, button);
        }
    }

    public struct GamePadThumbSticks
    {
        internal GamePadThumbSticks(Vector2 left, Vector2 right)
        {
            Left = left;
            Right = right;
        }

        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }

    public struct GamePadTriggers
    {
        internal GamePadTriggers(float left, float right)
        {
            Left = left;
            Right = right;
        }

        public float Left { get; private set; }
        public float Right { get; private set; }
    }

    public struct GamePadState
    {
        // A stick or trigger past half way also holds the matching virtual button.
        private const float virtualButtonThreshold = 0.5f;

        private ButtonFlags buttons;
        private GamePadThumbSticks thumbSticks;
        private GamePadTriggers triggers;
        private bool isConnected;

        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
        {
            this.buttons = 0;
            foreach (ButtonFlags button in buttons)
            {
                this.buttons |= button;
            }
            this.buttons |= Virtual(leftThumbStick.X < -virtualButtonThreshold, ButtonFlags.LeftThumbstickLeft)
                | Virtual(leftThumbStick.X > virtualButtonThreshold, ButtonFlags.LeftThumbstickRight)
                | Virtual(leftThumbStick.Y > virtualButtonThreshold, ButtonFlags.LeftThumbstickUp)
                | Virtual(leftThumbStick.Y < -virtualButtonThreshold, ButtonFlags.LeftThumbstickDown)
                | Virtual(rightThumbStick.X < -virtualButtonThreshold, ButtonFlags.RightThumbstickLeft)
                | Virtual(rightThumbStick.X > virtualButtonThreshold, ButtonFlags.RightThumbstickRight)
                | Virtual(rightThumbStick.Y > virtualButtonThreshold, ButtonFlags.RightThumbstickUp)
                | Virtual(rightThumbStick.Y < -virtualButtonThreshold, ButtonFlags.RightThumbstickDown)
                | Virtual(leftTrigger > virtualButtonThreshold, ButtonFlags.LeftTrigger)
                | Virtual(rightTrigger > virtualButtonThreshold, ButtonFlags.RightTrigger);
            thumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
            triggers = new GamePadTriggers(leftTrigger, rightTrigger);
            isConnected = true;
        }

        public bool IsConnected { get { return isConnected; } }
        public GamePadButtons Buttons { get { return new GamePadButtons(buttons); } }
        public GamePadDPad DPad { get { return new GamePadDPad(buttons); } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }
        public GamePadTriggers Triggers { get { return triggers; } }

        public bool IsButtonDown(Buttons button)
        {
            return (buttons & button) == button;
        }

        public bool IsButtonUp(Buttons button)
        {
            return !IsButtonDown(button);
        }

        private static ButtonFlags Virtual(bool held, ButtonFlags button)
        {
            return held ? button : 0;
        }
    }

    public static class GamePad
    {
        private static readonly object sync = new object();
        private static readonly Queue<string> lines = new Queue<string>();
        private static readonly GamePadState[] states = { new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0), new GamePadState(), new GamePadState(), new GamePadState() };
        private static TextReader source;

        /// <summary>
        /// Stick values come back exactly as read, with no dead zone, whereas XNA's GetState
        /// applies its default dead zone.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            lock (sync)
            {
                // The reader follows standard input, so a test that sets its own input is read.
                if (source != Console.In)
                {
                    StartReader(Console.In);
                }
                return states[(int)playerIndex];
            }
        }

        /// <summary>
        /// Returns true for any pad, connected or not, and ignores both motor speeds. XNA returns
        /// false when the vibration cannot be set, as for a pad that is not connected.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return true;
        }

        internal static void NextFrame()
        {
            string line;
            lock (sync)
            {
                if (lines.Count == 0)
                {
                    return;
                }
                line = lines.Dequeue();
            }
            Apply(line);
        }

        private static void StartReader(TextReader reader)
        {
            source = reader;
            lines.Clear();
            Thread thread = new Thread(() =>
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lock (sync)
                    {
                        if (source != reader)
                        {
                            return;
                        }
                        lines.Enqueue(line);
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private static void Apply(string line)
        {
            int pad = 0;
            string body = line.Trim();
            int colon = body.IndexOf(':');
            int number;
            if (colon > 0 && int.TryParse(body.Substring(0, colon), out number) && number >= 1 && number <= 4)
            {
                pad = number - 1;
                body = body.Substring(colon + 1);
            }
            Vector2 left = Vector2.Zero;
            Vector2 right = Vector2.Zero;
            float leftTrigger = 0;
            float rightTrigger = 0;
            bool bOff = false;
            List<ButtonFlags> pressed = new List<ButtonFlags>();
            foreach (string token in body.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = token.IndexOf('=');
                float value;
                ButtonFlags button;
                if (equals > 0 && float.TryParse(token.Substring(equals + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    value = Math.Max(-1, Math.Min(1, value));
                    switch (token.Substring(0, equals))
                    {
                        case "LX": left.X = value; break;
                        case "LY": left.Y = value; break;
                        case "RX": right.X = value; break;
                        case "RY": right.Y = value; break;
                        case "LT": leftTrigger = Math.Max(0, value); break;
                        case "RT": rightTrigger = Math.Max(0, value); break;
                    }
                }
                else if (token == "off")
                {
                    bOff = true;
                }
                else if (Enum.TryParse(token, out button))
                {
                    pressed.Add(button);
                }
            }
            lock (sync)
            {
                states[pad] = bOff ? new GamePadState() : new GamePadState(left, right, leftTrigger, rightTrigger, pressed.ToArray());
            }
        }
    }

    /// <summary>
    /// Members take the enum's default numbering, so A is 0 rather than XNA's virtual-key code, and
    /// a key cast to a number differs from XNA.
    /// </summary>
    public enum Keys { A, D, Down, Left, Right, S, Up, W }

    /// <summary>
    /// The machine has no keyboard: no key is ever down.
    /// </summary>
    public struct KeyboardState
    {
        public bool IsKeyDown(Keys key)
        {
            return false;
        }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState();
        }
    }
}
