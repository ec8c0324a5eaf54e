// Stand-in for the Barrage engine: Barrage.Input.Controls and Gamepad, the game's view of the
// controllers (read through XNA's GamePad, which the console controller feeds). Real: held buttons,
// presses (down this frame, up the frame before), sticks, triggers, registered and forced players.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Barrage.Input
{
    public enum Trigger { Left, Right }

    public static class Controls
    {
        static readonly PlayerIndex[] all = { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };
        static readonly List<PlayerIndex> indices = new List<PlayerIndex>();
        static PlayerIndex? forced;

        /// <summary>The players registered with SetIndex.</summary>
        public static List<PlayerIndex> PlayerIndices { get { return indices; } }
        /// <summary>While true, only the registered players (when any) are heard.</summary>
        public static bool IgnoreIndices { get; set; } = true;

        public static void SetIndex(PlayerIndex index)
        {
            indices.Clear();
            indices.Add(index);
        }

        public static void ClearIndices() { indices.Clear(); }
        public static void SetForcedPlayerIndex(PlayerIndex index) { forced = index; }
        public static void ClearForcedPlayerIndex() { forced = null; }

        /// <summary>Reads every controller; the engine calls it once a frame.</summary>
        internal static void Update()
        {
            foreach (PlayerIndex p in all) Gamepad.Instance(p).Read();
        }

        static bool Heard(PlayerIndex index)
        {
            if (!Gamepad.Instance(index).Connected) return false;
            if (forced.HasValue) return index == forced.Value;
            return !IgnoreIndices || indices.Count == 0 || indices.Contains(index);
        }

        /// <summary>True when a heard controller pressed the button this frame; who is set to it.</summary>
        internal static bool Pressed(Buttons button, ref PlayerIndex who)
        {
            foreach (PlayerIndex p in all)
                if (Heard(p) && Gamepad.Instance(p).Pressed(button)) { who = p; return true; }
            return false;
        }

        static bool Pressed(Buttons button, PlayerIndex who)
        {
            return Heard(who) && Gamepad.Instance(who).Pressed(button);
        }

        public static bool ButtonA() { PlayerIndex p = PlayerIndex.One; return Pressed(Buttons.A, ref p); }
        public static bool ButtonX() { PlayerIndex p = PlayerIndex.One; return Pressed(Buttons.X, ref p); }
        public static bool ButtonX(PlayerIndex who) { return Pressed(Buttons.X, who); }
        public static bool ButtonX(ref PlayerIndex who) { return Pressed(Buttons.X, ref who); }
        public static bool ButtonY(ref PlayerIndex who) { return Pressed(Buttons.Y, ref who); }
        public static bool Start(PlayerIndex who) { return Pressed(Buttons.Start, who); }
        public static bool LeftTrigger(PlayerIndex who) { return Heard(who) && Gamepad.Instance(who).TriggerPosition(Trigger.Left) > 0; }

        /// <summary>The left stick of the player.</summary>
        public static Vector2 Movement(PlayerIndex who) { return Heard(who) ? Gamepad.Instance(who).State.ThumbSticks.Left : Vector2.Zero; }
        /// <summary>The right stick of the player.</summary>
        public static Vector2 Aim(PlayerIndex who) { return Heard(who) ? Gamepad.Instance(who).State.ThumbSticks.Right : Vector2.Zero; }
    }

    public class Gamepad
    {
        static readonly Dictionary<PlayerIndex, Gamepad> pads = new Dictionary<PlayerIndex, Gamepad>();
        readonly PlayerIndex index;
        GamePadState state, previous;
        long vibrationEnd;

        Gamepad(PlayerIndex index) { this.index = index; }

        public static Gamepad Instance(PlayerIndex index)
        {
            if (!pads.TryGetValue(index, out Gamepad pad)) pads[index] = pad = new Gamepad(index);
            return pad;
        }

        internal GamePadState State { get { return state; } }
        public bool Connected { get { return state.IsConnected; } }

        internal void Read()
        {
            previous = state;
            state = GamePad.GetState(index);
            if (vibrationEnd != 0 && Global.Timer.DefaultTimer.TotalTime >= vibrationEnd) { vibrationEnd = 0; setVibration(0); }
        }

        internal bool Pressed(Buttons button) { return state.IsButtonDown(button) && !previous.IsButtonDown(button); }

        public bool ButtonStatus(Buttons button) { return state.IsButtonDown(button); }

        public float TriggerPosition(Trigger trigger)
        {
            return trigger == Trigger.Left ? state.Triggers.Left : state.Triggers.Right;
        }

        public static bool ButtonStatus(List<PlayerIndex> players, Buttons button)
        {
            foreach (PlayerIndex p in players) if (Instance(p).ButtonStatus(button)) return true;
            return false;
        }

        public static float TriggerPosition(List<PlayerIndex> players, Trigger trigger)
        {
            float max = 0;
            foreach (PlayerIndex p in players) max = Math.Max(max, Instance(p).TriggerPosition(trigger));
            return max;
        }

        /// <summary>Rumbles both motors at the strength given until set again.</summary>
        public void setVibration(float strength)
        {
            GamePad.SetVibration(index, strength, strength);
        }

        /// <summary>Rumbles for the milliseconds given, then stops.</summary>
        public void vibrateFor(float left, float right, int milliseconds)
        {
            GamePad.SetVibration(index, left, right);
            vibrationEnd = Global.Timer.DefaultTimer.TotalTime + milliseconds;
        }
    }
}
