/*
 * Holds the chosen player index and builds a stage from it by loading the road, wrapping it in a
 * Stage and adding the player's car. LoadProgress is a static value any caller may read or write.
 */
using Microsoft.Xna.Framework;

using static MotorHeat.Logic.Stage.Road;

namespace MotorHeat.Logic.Stage
{
    class StageParameters
    {
        PlayerIndex playerIndex;

        public PlayerIndex PlayerIndex { get { return playerIndex; } }
        
        public StageParameters(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
    }

    static class StageLoader
    {
        static float loadProgress = 0;

        static StageParameters stageParameters = null;

        public static float LoadProgress
        {
            get { return loadProgress; }
            set { loadProgress = value; }
        }

        public static StageParameters StageParameters
        {
            get { return stageParameters; }
            set { stageParameters = value; }
        }

        /// <summary>
        /// StageParameters must be assigned first; if it is null, reading PlayerIndex throws.
        /// </summary>
        public static Stage LoadStage()
        {
            Road road = Road.LoadRoad();

            Stage stage = new Stage(road);

            stage.AddPlayerCar(stageParameters.PlayerIndex);

            return stage;
        }
    }
}
