using MotorHeat.Logic.Mode;

namespace MotorHeat.Logic.Mode
{
    /// <summary>
    /// Holds an event that signals an update in the GameData
    /// </summary>
    delegate void GameEventHandler( GameData data );
}
