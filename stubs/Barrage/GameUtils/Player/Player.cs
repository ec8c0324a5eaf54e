// Stand-in for the Barrage engine: Barrage.GameUtils.Player.Player, the signed-in profiles as the game
// asks for them (real: read from the XNA GamerServices stand-in, where one profile, "Player1", is
// signed in on controller One).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Barrage.GameUtils.Player
{
    public static class Player
    {
        /// <summary>The gamertag signed in on the controller, or null when none is.</summary>
        public static string GetPlayerName(PlayerIndex index)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[index];
            return gamer == null ? null : gamer.Gamertag;
        }

        public static bool IsSignedIn(PlayerIndex index)
        {
            return Gamer.SignedInGamers[index] != null;
        }

        /// <summary>True when a profile with that gamertag is signed in on this console.</summary>
        public static bool IsSignedIn(string gamertag)
        {
            if (gamertag == null) return false;
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                if (gamer.Gamertag == gamertag) return true;
            return false;
        }

        /// <summary>Sets the presence of every signed-in profile.</summary>
        public static void SetPresence(GamerPresenceMode mode)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                gamer.Presence.PresenceMode = mode;
        }
    }
}
