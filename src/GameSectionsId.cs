/*
 * Named integer constants identifying game sections, for code that selects sections by number.
 */
namespace MotorHeat
{
    /// <summary>
    /// States used in MotorHeat project
    /// </summary>
	static class GameSectionsId
	{
        /// <summary>
        /// Values skip 1, 2, 4, 7 and 12, so they are not a dense index range.
        /// </summary>
        public const int MainMenu = 0;
        public const int Splash = 3;
        public const int Playing = 5;
        public const int LoadSection = 6;
        public const int Settings = 8;
        public const int Extras = 9;
        public const int GameInstructions = 10;
        public const int OtherGames = 11;
        public const int HighScores = 13;
        public const int Credits = 14;
        public const int CustomizeCar = 15;
        public const int Awards = 16;
	}
}
