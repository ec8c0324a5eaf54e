// Stand-in for the Barrage engine: Barrage.GameUtils.Game.GameUtils (real: TryBuy sends a trial game's
// player to the marketplace; the marketplace stand-in sells nothing, so no purchase ever happens).
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Barrage.GUI;

namespace Barrage.GameUtils.Game
{
    public static class GameUtils
    {
        /// <summary>While the game is a trial, opens the marketplace for the player; nothing is sold.</summary>
        public static void TryBuy(PlayerIndex player, Layout layout)
        {
            if (!Guide.IsTrialMode) return;
            Guide.ShowMarketplace(player);
            Console.WriteLine("[marketplace] nothing was sold: the game stays a trial");
        }
    }
}
