/*
 * Implements a selector control that switches a paged high-score table between local, world and
 * friends lists. Changing the option goes through SendEvent, which refills the shared scores list
 * from MHP2PScoreManager and resets to the first page before notifying listeners. GetEntries,
 * PageCount and BaseItem then expose the current page. HighScoresCreator builds the control from
 * layout XML.
 */
using System;
using System.Xml;
using Barrage.GameUtils.Scores;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Input;
using Barrage.Global;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Barrage.GameUtils.Player;
using Barrage.GameUtils.Template;
using Barrage.Language;
using MotorHeat.Logic.Mode;
using MotorHeat.Scores;

namespace MotorHeat.Template.Controls
{
    class HighScores : Selector
    {
        public const string Type = "HighScores";

        public const int EntriesPerPage = 5;

        public override String ControlType
        {
            get { return HighScores.Type; }
        }

        int currentPage = 0;
        public int CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; }
        }

        /// <summary>
        /// The score manager fills this list, and the methods below read only its first scoreCount
        /// entries.
        /// </summary>
        List<MHHighscore> scores = null;
        int scoreCount = 0;

        public bool IsGlobal
        {
            get { return currentOption == 1; }
        }

        /// <summary>
        /// One list is reused: each GetEntries call clears and refills it, so a caller holding the
        /// previous result sees it change.
        /// </summary>
        List<MHHighscore> scoreList = new List<MHHighscore>(EntriesPerPage);
        public List<MHHighscore> GetEntries()
        {
            scoreList.Clear();
            // Starts at the first entry of the current page and runs to the page's end or to
            // scoreCount, so the last page can hold fewer than EntriesPerPage.
            for (int i = currentPage * EntriesPerPage; i < scoreCount && i < (currentPage + 1) * EntriesPerPage; i++)
                scoreList.Add(scores[i]);
            return scoreList;
        }

        public HighScores(Layout layout)
            : base(layout)
        {
            this.scores = new List<MHHighscore>(Math.Max(MHP2PScoreManager.Instance.LocalAggregateHighscores.Count, MHP2PScoreManager.Instance.AggregateHighscores.Count) );

            // Fill selects friends (option 2) before updateData runs, so the table opens on the
            // friends list.
            this.Fill();
            updateData();
        }

        public override void parseXml(XmlNode xn)
        {
            base.parseXml(xn);
            // Looping is forced off after the base parse, whatever the XML says.
            this.Loop = false;
        }

        public void Fill()
        {
            this.options.Clear();
            this.options.Add(0, LanguageExtender.Translate("LOCAL"));
            this.options.Add(1, LanguageExtender.Translate("WORLD"));
            this.options.Add(2, LanguageExtender.Translate("FRIENDS"));
            this.currentOption = 2;
        }

        private void updateData()
        {
            // The friends list uses the first listed player index. When none is listed, scores and
            // scoreCount keep their previous values, though the page still resets.
            if (currentOption == 2)
            {
                List<PlayerIndex> indices = Barrage.Input.Controls.PlayerIndices;
                if (indices.Count > 0)
                {
                    PlayerIndex index = indices[0];
                    scoreCount = MHP2PScoreManager.Instance.GetFriendHighScores<MHHighscore>(this.scores, index);
                }
            }
            else
            {
                scoreCount = MHP2PScoreManager.Instance.GetHighscores<MHHighscore>(this.scores, currentOption == 1);
            }

            currentPage = 0;
        }

        public int PageCount
        {
            // Ceiling division with a minimum of one page: 12 scores give (12 + 4) / 5 = 3 pages,
            // and 0 scores still give 1.
            get { return Math.Max(1, (scoreCount + (EntriesPerPage - 1)) / EntriesPerPage); }
        }

        public void NotifyScores(PlayerIndex who)
        {
            MHP2PScoreManager.Instance.NotifyScores(who);
        }

        public int BaseItem
        {
            get
            {
                return currentPage * EntriesPerPage;
            }
        }

        public void goToFirstLocal()
        {
            currentPage = 0;

            for (int i = 0; i < scoreCount; i++)
            {
                MHHighscore entry = scores[i];

                if (entry.IsLocal)
                {
                    // Integer division maps the index to its page, so an entry at index 7 puts the
                    // view on page 1. With no local entry, the view stays on page 0.
                    currentPage = i / EntriesPerPage;
                    break;
                }
            }

            // base.SendEvent is called directly, which skips the override that would reload the
            // data and reset the page just chosen.
            base.SendEvent();
        }
        public void goToFirstResult(PlayerIndex index)
        {
            string gamertag = Player.GetPlayerName(index);

            currentPage = 0;

            for (int i = 0; i < scoreCount; i++)
            {
                MHHighscore entry = scores[i];

                if (entry.Gamer == gamertag)
                {
                    currentPage = i / EntriesPerPage;
                    break;
                }
            }

            base.SendEvent();
        }

        /// <summary>
        /// Returns the first entry with that gamertag among the first scoreCount entries, or null
        /// if none matches.
        /// </summary>
        public MHHighscore bestScore(string gamertag)
        {
            for (int i = 0; i < scoreCount; i++)
            {
                MHHighscore score = scores[i];
                if (score.Gamer == gamertag)
                    return score;
            }
            return null;
        }

        /// <summary>
        /// Every option change passes through here, so the list is reloaded and the page reset
        /// before listeners are notified.
        /// </summary>
        protected override void SendEvent()
        {
            updateData();

            base.SendEvent();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

    }

    public class HighScoresCreator : IGroupControlCreator
    {
        /// <summary>
        /// Created lazily on the first access of Instance.
        /// </summary>
        private static HighScoresCreator instance = null;
        public static HighScoresCreator Instance
        {
            get
            {
                if (instance == null)
                    instance = new HighScoresCreator();
                return instance;
            }
        }

        public GroupControl ParseXml(XmlNode xn, Layout layout)
        {
            HighScores control = new HighScores(layout);
            // Parsing follows construction, so the constructor's data load happens before the XML
            // settings are applied.
            control.parseXml(xn);

            return control;
        }
    }
}
