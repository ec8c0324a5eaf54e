/*
 * A GUI control that finds where the signed-in local player sits in the aggregate high-score list,
 * plus a lazily created creator that builds the control from layout XML.
 */
using System;
using System.Xml;
using Barrage.GUI;

using Barrage;
using Barrage.Sections;
using Barrage.GameUtils.Scores;
using Barrage.GameUtils.Player;
using Barrage.Global;

using MotorHeat.Scores;

namespace MotorHeat.Template.Controls
{
    class ScoreNotifier : Control
    {
        public const string Type = "ScoreNotifier";

        public override string ControlType { get { return Type; } }

        /// <summary>
        /// Scans in list order and skips remote entries. It returns the first local score whose
        /// gamer is signed in, along with its zero-based index. If none matches, it returns null
        /// with -1.
        /// </summary>
        public Highscore CurrentPosition(out int currentPosition)
        {
            for (int i = 0; i < MHP2PScoreManager.Instance.AggregateHighscores.Count; ++i)
            {
                Highscore highscore = MHP2PScoreManager.Instance.AggregateHighscores[i];

                if (!highscore.IsLocal)
                    continue;

                if (Player.IsSignedIn(highscore.Gamer))
                {
                    currentPosition = i;
                    return highscore;
                }
            }

            currentPosition = -1;

            return null;
        }

        public int TotalCount { get { return MHP2PScoreManager.Instance.AggregateHighscores.Count; } }

        public ScoreNotifier(Layout layout) : base(layout) { }
    }

    public class ScoreNotifierCreator : IControlCreator
    {
        static ScoreNotifierCreator instance = null;

        public static ScoreNotifierCreator Instance
        {
            get
            {
                if (instance == null)
                    instance = new ScoreNotifierCreator();

                return instance;
            }
        }

        /// <summary>
        /// Builds the control for the given layout and lets it read its own attributes from the XML
        /// node.
        /// </summary>
        public Barrage.GUI.Control ParseXml(XmlNode xn, Barrage.GUI.Layout layout)
        {
            ScoreNotifier c = new ScoreNotifier(layout);

            c.parseXml(xn);

            return c;
        }
    }

}
