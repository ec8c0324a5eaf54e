// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.GamerServices.Guide. The game stays a trial: only a
// test switches SimulateTrialMode off; the guide is never shown and the marketplace sells nothing.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>True while <see cref="SimulateTrialMode"/> is; the program never buys the game.</summary>
        public static bool IsTrialMode => SimulateTrialMode;

        /// <summary>True by default; only a test sets it (false: the paid game).</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsVisible => false;

        /// <summary>Opens nothing and buys nothing.</summary>
        public static void ShowMarketplace(PlayerIndex player) { }
    }
}
