// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Input.GamePad. Controller One is the only one
// connected; its buttons come from the stand-in's feed, SetState, which the console controller calls.
namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        private static readonly Buttons[] pressed = new Buttons[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            bool connected = playerIndex == PlayerIndex.One;
            return new GamePadState(connected, connected ? pressed[(int)playerIndex] : 0);
        }

        /// <summary>Nothing shakes; true when the controller is connected.</summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) =>
            playerIndex == PlayerIndex.One;

        /// <summary>
        /// The stand-in's feed (not in XNA): the buttons held on a controller from now until the
        /// next call. Thumbsticks and triggers follow from the LeftThumbstick*, RightThumbstick*,
        /// LeftTrigger and RightTrigger buttons. Only controller One reports itself connected.
        /// </summary>
        public static void SetState(PlayerIndex playerIndex, Buttons pressedButtons)
        {
            pressed[(int)playerIndex] = pressedButtons;
        }
    }
}
