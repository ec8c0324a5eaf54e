namespace MotorHeat
{
    /// <summary>
    /// States used in MotorHeat project
    /// </summary>
	static class MotorHeatState
	{
        /// <summary>
        /// Screen state ids; the gaps are ids not listed here, so new ids must not reuse them.
        /// </summary>
        public const int Playing = 5;
        public const int Loading = 6;
        public const int Settings = 8;
        public const int Extras = 9;
        public const int HowToPlay = 10;
        public const int OtherGames = 11;
        public const int HighScores = 13;
        public const int Credits = 14;
        public const int CustomizeCar = 15;
        public const int Awards = 16;
	}
}
