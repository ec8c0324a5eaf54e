namespace MotorHeat.Logic.Mode
{
    /// <summary>
    /// Represents a game mode
    /// </summary>
    public enum GameMode
    {
        /// <summary>
        /// Only one mode exists.
        /// </summary>
        Sprint
    }
}
