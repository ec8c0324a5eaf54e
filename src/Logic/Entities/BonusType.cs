/*
 * Kinds of bonus; the trailing Count member equals the number of real kinds, five.
 */
using Barrage.Global;

namespace MotorHeat.Logic.Entities
{
    /// <summary>
    /// Bonus types
    /// </summary>
    public enum BonusType
    {
        Score,
        Time,
        Boost,
        Invulnerability,
        Multiplier,
        Count
    }
}
