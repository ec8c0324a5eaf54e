/*
 * Runs a single-player sprint stage: it sets the loader up for the configured player, attaches
 * traffic, scenery and a fresh score manager, starts the stage and checks in-race awards each
 * frame. At the finish it submits a positive score to the shared score list and unlocks rank-based
 * awards before raising the finished event.
 */
using System.Collections.Generic;
using MotorHeat.Logic.Mode;
using MotorHeat.Logic.Stage;
using Barrage.GameUtils.Awards;
using Microsoft.Xna.Framework;
using Barrage.Input;
using MotorHeat.Scores;
using Barrage.GameUtils.Scores;
using Barrage.GameUtils.Storage;
using Barrage.GameUtils.Player;

namespace MotorHeat.Logic.Mode.Sprint
{
    class SprintGameData : GameData
    {
        #region Members
        protected SprintGameConfig config;
        protected SprintScoreManager scoreManager = null;
        #endregion

        #region Constructors
        public SprintGameData( SprintGameConfig config )
        {
            this.config = config;
        }
        #endregion

        #region Properties
        public override ScoreManager ScoreManager
        {
            get { return scoreManager; }
        }
        public SprintScoreManager SprintScoreManager
        {
            get { return scoreManager; }
        }
        #endregion
        #region Methods

        public override void PrepareNextStage()
        {

            
            // Runs inside base.LoadStage just before StageLoader builds the stage, so the stage is
            // created for this config's player.
            StageLoader.StageParameters = new StageParameters(config.PlayerIndex);
        }
        public override void Update()
        {
            base.Update();
            // A stage still in Created is started on the next Update. While Playing, the award
            // conditions are checked every frame, so UnlockAward is called on each frame a
            // condition holds.
            switch (Stage.StageState)
            {
                case StageState.Created:
                    Stage.StartGame();
                    break;

                case StageState.Playing:
                    if (Controls.LeftTrigger(config.PlayerIndex))
                        AwardManager.Instance.UnlockAward(config.PlayerIndex, MotorHeatAwards.NoBrakesNoLimits);
                    // The award needs BoostTime over Award_Turbocharged_Time while boost is
                    // active.
                    if (Stage.PlayerCar.BoostLevel > 0 && Stage.PlayerCar.BoostTime > GameGlobals.Award_Turbocharged_Time)
                        AwardManager.Instance.UnlockAward(config.PlayerIndex, MotorHeatAwards.Turbocharged);
                    if (!Stage.PlayerCar.IsExtraMultiplier && Stage.PlayerCar.Multiplier >= GameGlobals.Award_NowDontCrash_Multiplier)
                        AwardManager.Instance.UnlockAward(config.PlayerIndex, MotorHeatAwards.NowDontCrash);
                    break;
            }



        }

        public override Stage.Stage LoadStage()
        {

            Stage.Stage stage = base.LoadStage();
            stage.SetTrafficManager(new TrafficManager(stage));
            stage.SetSceneryManager(new SceneryManager(stage));

            // A new score manager is made for each stage; it stays null until the first LoadStage,
            // so Update and FinishStage require a stage to have been loaded.
            scoreManager = new SprintScoreManager(stage, config);
            return stage;
        }

        public override void FinishStage()
        {
            Stage.FinishStage();


            
            // A score of zero is not submitted, and no score-based award is checked.
            if (scoreManager.CurrentScore > 0)
            {

                MHP2PScoreManager.Instance.SetNewScore(config.PlayerIndex, scoreManager.CurrentScore, Stage.TrafficManager.CurrentLevel, CarColors.ColorConfig.primaryColor, CarColors.ColorConfig.secondaryColor);



                uint position = 0;
                Highscore newHighscore = MHP2PScoreManager.Instance.BestEntry(config.PlayerIndex, out position);
                if (newHighscore != null)
                {

                    int totalSize = MHP2PScoreManager.Instance.AggregateHighscores.Count;

                    // Elite needs more than 20 entries and a top-5-percent rank by integer
                    // division: with 40 entries, position 2 gives 200/40 = 5 and unlocks, while
                    // position 3 gives 300/40 = 7 and does not.
                    if (totalSize > 20 && (((position * 100)/totalSize) <= 5))
                        AwardManager.Instance.UnlockAward(config.PlayerIndex, MotorHeatAwards.Elite);


                }



                
                List<MHHighscore> highscores = new List<MHHighscore>();
                int numScores = MHP2PScoreManager.Instance.GetFriendHighScores(highscores, config.PlayerIndex);
                // With at least five friend scores, WorldsWorstFriend unlocks when the first entry
                // returned belongs to this player.
                if (numScores >= 5)
                {
                    if (highscores[0].Gamer == Player.GetPlayerName(config.PlayerIndex))
                    {
                        AwardManager.Instance.UnlockAward(config.PlayerIndex, MotorHeatAwards.WorldsWorstFriend);
                    }
                }




            }


            // Called last, so OnStageFinished listeners run after the score has been submitted.
            base.FinishStage();
        }

        public long CurrentScore()
        {
            return scoreManager.CurrentScore;
        }

        #endregion





    }
}
