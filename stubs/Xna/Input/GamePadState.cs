// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Input.GamePadState,
// GamePadThumbSticks, GamePadTriggers (built from a set of held buttons; sticks and triggers at full travel).
using System;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Lacks XNA's Buttons, DPad, PacketNumber and IsButtonUp members; only IsButtonDown,
    /// ThumbSticks and Triggers read the held buttons.
    /// </summary>
    public struct GamePadState : IEquatable<GamePadState>
    {
        private readonly Buttons held;

        internal GamePadState(bool isConnected, Buttons held)
        {
            IsConnected = isConnected;
            this.held = held;
        }

        public bool IsConnected { get; }
        public GamePadThumbSticks ThumbSticks => new GamePadThumbSticks(
            Stick(held, Input.Buttons.LeftThumbstickLeft, Input.Buttons.LeftThumbstickRight, Input.Buttons.LeftThumbstickDown, Input.Buttons.LeftThumbstickUp),
            Stick(held, Input.Buttons.RightThumbstickLeft, Input.Buttons.RightThumbstickRight, Input.Buttons.RightThumbstickDown, Input.Buttons.RightThumbstickUp));
        public GamePadTriggers Triggers => new GamePadTriggers(
            (held & Input.Buttons.LeftTrigger) != 0 ? 1f : 0f, (held & Input.Buttons.RightTrigger) != 0 ? 1f : 0f);

        public bool IsButtonDown(Buttons button) => button != 0 && (held & button) == button;

        private static Vector2 Stick(Buttons held, Buttons left, Buttons right, Buttons down, Buttons up) =>
            new Vector2(((held & right) != 0 ? 1f : 0f) - ((held & left) != 0 ? 1f : 0f),
                        ((held & up) != 0 ? 1f : 0f) - ((held & down) != 0 ? 1f : 0f));

        public static bool operator ==(GamePadState a, GamePadState b) => a.IsConnected == b.IsConnected && a.held == b.held;
        public static bool operator !=(GamePadState a, GamePadState b) => !(a == b);
        public bool Equals(GamePadState other) => this == other;
        public override bool Equals(object obj) => obj is GamePadState s && this == s;
        public override int GetHashCode() => HashCode.Combine(IsConnected, held);
        public override string ToString() => "{IsConnected:" + IsConnected + " Buttons:" + held + "}";
    }

    public struct GamePadThumbSticks
    {
        internal GamePadThumbSticks(Vector2 left, Vector2 right) { Left = left; Right = right; }

        /// <summary>-1 to 1 on each axis; up is +Y.</summary>
        public Vector2 Left { get; }
        public Vector2 Right { get; }
    }

    public struct GamePadTriggers
    {
        internal GamePadTriggers(float left, float right) { Left = left; Right = right; }

        public float Left { get; }
        public float Right { get; }
    }
}
