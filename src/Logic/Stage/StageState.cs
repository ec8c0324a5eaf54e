namespace MotorHeat.Logic.Stage
{
    /// <summary>
    /// State of a stage
    /// </summary>
    public enum StageState
    {
        Created,
        Starting,
        Playing,
        /// <summary>
        /// Only entered from Playing or Starting through a collision.
        /// </summary>
        Crashed,
        Finished,
        Paused
    }
}
