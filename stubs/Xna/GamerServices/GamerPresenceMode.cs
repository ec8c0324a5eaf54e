// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.GamerServices.GamerPresenceMode, with the names the
// game uses. The game also casts 46 to this type for its main menu: that value is InMotorheatMainMenu.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        None = 0,
        AtMenu = 1,
        ConfiguringSettings = 2,
        GoingSomewhereInMenus = 3,
        HowToPlay = 4,
        Level = 6,
        ReviewingAchievements = 8,
        Score = 9,
        TimeAttack = 10,
        WriteRanking = 11,
        WatchingCredits = 12,
        InMotorheatMainMenu = 46,
    }
}
