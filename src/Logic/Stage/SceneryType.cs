/*
 * Kinds of scenery item the stage spawns at a road position.
 */
namespace MotorHeat.Logic.Stage
{
    enum SceneryType
    {
        BigSign,
        PalmTree,
        Stones,
        Billboard,
        Billboard2
    }
}
