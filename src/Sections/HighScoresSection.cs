/*
 * Shows the high-score table with a page selector. FillPages rebuilds the selector's options from
 * the table's page count and runs again whenever the table reports a change, while choosing a page
 * in the selector moves the table to it. Each frame MainLoop shows a one-time warning, sets
 * presence and passes X and Y presses to the table; cancelling from the layout or the main group
 * opens a new Extras section.
 */
using MotorHeat.Scores;
using MotorHeat.Config;
using Barrage.GameUtils.Scores;
using Barrage.GUI;
using Barrage.GameUtils.Awards;
using Barrage.Language;
using Microsoft.Xna.Framework;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Global;
using Barrage.GUI.Controls;
using Barrage.Input;
using MotorHeat.Template.Controls;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace MotorHeat.Sections
{
	internal class HighScoresSection : BGSection
	{
        #region Constants
        private const string MainGroup = "MainGroup";
        /// <summary>
        /// Paths of controls inside the layout, for use with Layout.GetControl.
        /// </summary>
        private const string HighScores = MainGroup + "/" + "HighScores";
        private const string PageSelector = MainGroup + "/" + "Page";
		#endregion

		#region Properties
		public override int Id { get { return GameSectionsId.HighScores; } }
		#endregion

		#region Methods
        public HighScoresSection()
            : base("HighScores")
		{

            Layout.OnCancel += OnCancel;
            RegisterGroupCancelEvent(MainGroup, OnCancel);
            FillPages(true);
        }

        private void ShowWarning()
        {

            Layout.ShowMessage(LanguageExtender.Translate("HIGH_SCORES"), LanguageExtender.Translate("HIGH_SCORES_WARNING"));
            // Saves the flag, so the MainLoop check fails after this and the message is not shown
            // again.
            GameConfig.HighScoresWarningIsShown();
        }

        private void FillPages(bool firstTime)
        {
            Selector page = Layout.GetControl(PageSelector) as Selector;
            // If either control is missing, the section runs on without page options.
            if (page == null)
                return;

            
            MotorHeat.Template.Controls.HighScores highscores = Layout.GetControl(HighScores) as MotorHeat.Template.Controls.HighScores;
            if (highscores == null)
                return;




            
            // only the first time
            if (firstTime)
            {
                // Handlers are attached only on the first call; later calls come from
                // OnScoresChange and would otherwise add another subscription every time.
                page.OnChange += OnPageChange;
                highscores.OnChange += OnScoresChange;
            }

            // remove all the old pages
            page.Options.Clear();
            // Option keys are zero-based page indexes and labels are one-based: a PageCount of 3
            // gives "1 / 3", "2 / 3", "3 / 3". The first option is added before the loop, so a
            // PageCount of 0 still yields "1 / 0".
            page.addOption(0, string.Format("1 / {0}", GameMath.IntToString(highscores.PageCount)));
            for (int i = 1; i < highscores.PageCount; ++i)
            {
                page.addOption(i, string.Format("{0} / {1}", GameMath.IntToString(i+1), GameMath.IntToString(highscores.PageCount)));
            }
            // Keeps the selector on the page the table is showing after the rebuild.
            page.CurrentOption = highscores.CurrentPage;

        }

        private void OnScoresChange(Selector selectorChanged, int selection, string value)
        {
            FillPages(false);
        }

        private void OnPageChange(Selector selectorChanged, int selection, string value)
        {

            MotorHeat.Template.Controls.HighScores highscores = Layout.GetControl(HighScores) as MotorHeat.Template.Controls.HighScores;
            if (highscores == null)
                return;


            
            // The selection is the option key, which equals the zero-based page index.
            highscores.CurrentPage = selection;
        }

		private bool OnCancel(Group g, PlayerIndex whoPressed)
		{
			GoBack();
			return true;
		}

        /// <summary>
        /// Group and layout cancel events take different signatures, so two overloads lead to the
        /// same GoBack.
        /// </summary>
        private bool OnCancel(Layout layout, PlayerIndex whoPressed)
		{
            GoBack();
			return true;
		}

        private void GoBack()
        {
            Engine.Game.NextGameSection = new ExtrasSection();
        }

        public override void MainLoop()
        {

            if (!GameConfig.HighScoresWarningShown)
                ShowWarning();
            foreach (var sg in Gamer.SignedInGamers)
                sg.Presence.PresenceMode = GamerPresenceMode.WriteRanking;

            // index starts at PlayerIndex.One and is passed by reference to both button queries,
            // so ButtonY receives whatever ButtonX left in it.
            PlayerIndex index = PlayerIndex.One;
            if (Barrage.Input.Controls.ButtonX(ref index))
            {
                    
                    MotorHeat.Template.Controls.HighScores highscores = Layout.GetControl(HighScores) as MotorHeat.Template.Controls.HighScores;
                    if (highscores != null)
                        highscores.goToFirstResult(index);
            }
            if (Barrage.Input.Controls.ButtonY(ref index))
            {
                MotorHeat.Template.Controls.HighScores highscores = Layout.GetControl(HighScores) as MotorHeat.Template.Controls.HighScores;
                if (highscores != null)
                    highscores.NotifyScores(index);
            }


            base.MainLoop();
        }

        public override void Dispose()
        {

            
            base.Dispose();
        }


        #endregion



	}
}
