// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.GamerServices.Gamer, SignedInGamer,
// SignedInGamerCollection, GamerPresence. One local profile, "Player1", is signed in on controller One.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Unlike XNA, where only the game's gamers see the collection as it changes with sign-ins,
    /// this stub builds SignedInGamers once and never changes it.
    /// </summary>
    public abstract class Gamer
    {
        internal Gamer(string gamertag) { Gamertag = gamertag; }

        public static SignedInGamerCollection SignedInGamers { get; } =
            new SignedInGamerCollection(new List<SignedInGamer> { new SignedInGamer("Player1", PlayerIndex.One) });

        public string Gamertag { get; }
    }

    public sealed class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex playerIndex) : base(gamertag) { PlayerIndex = playerIndex; }

        public PlayerIndex PlayerIndex { get; }
        public GamerPresence Presence { get; } = new GamerPresence();
    }

    public sealed class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> gamers) : base(gamers) { }

        /// <summary>The gamer signed in on that controller, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer g in this)
                    if (g.PlayerIndex == index) return g;
                return null;
            }
        }
    }

    public sealed class GamerPresence
    {
        internal GamerPresence() { }

        /// <summary>
        /// Presence mode and value are only stored here; XNA's GamerPresence shows them to the
        /// signed-in gamer's friends.
        /// </summary>
        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }
}
