/*
 * A high-score table control that pairs a MenuSelectorItem for the HighScores selector with a
 * fixed grid of EntriesPerPage rows. Each row holds gamertag, score and level text plus a colour
 * swatch. The rows are built once in the constructor. DoUpdate compares the selector's current
 * option and page with the last values seen and only then calls UpdateData. UpdateData refills the
 * rows from selector.GetEntries and blanks any rows past the returned entries.
 */
using System;
using System.Collections.Generic;
using Barrage;
using Barrage.GUI.Elements;
using Barrage.Elements;
using Barrage.Items._2D;
using Barrage.GameUtils.Meshes;
using Barrage.GUI;
using Microsoft.Xna.Framework;
using Barrage.Shaders;
using Barrage.Meshes.Text;
using Barrage.Global;
using Barrage.Language;
using Barrage.Meshes;
using Barrage.GameUtils.Scores;
using MotorHeat.Scores;
using Barrage.GameUtils.Template;
using Barrage.Textures;
using MotorHeat.Logic;
using Microsoft.Xna.Framework.Graphics;

namespace MotorHeat.Template.Controls
{
    class HighScoresNode : Node, GroupControlElement
    {
        private HighScores selector;
        private MenuSelectorItem selectorItem;

        private struct HighScoreEntry
        {
            public TextMesh gamertag;
            public TextMesh score;
            public TextMesh level;
            public Sized2DRectangleMesh color;
        }

        /// <summary>
        /// One entry per visible row, top to bottom; index i here lines up with index i of the list
        /// returned by GetEntries.
        /// </summary>
        private List<HighScoreEntry> entries = new List<HighScoreEntry>();

        /// <summary>
        /// These start values make the first DoUpdate call UpdateData unless the selector reports
        /// exactly option -2 and page -1.
        /// </summary>
        private int lastOption = -2;
        private int lastPage = -1;

        public HighScoresNode(HighScores selector)
        {
            selectorItem = new MenuSelectorItem(selector);
            selectorItem.Motion.Translation = new Vector3(0, -225, 0);
            this.addElement(selectorItem);

            Item item = new Item();

            HUDRectangle rect = new HUDRectangle(new Vector2(680, 315));
            HUDDetailRectangle rect2 = new HUDDetailRectangle(new Vector2(640, 275));

            item.addMesh(rect);
            item.addMesh(rect2);

            for (int i = 0; i < HighScores.EntriesPerPage; i++)
            {
                HighScoreEntry entry = new HighScoreEntry();
                // Rows are spaced 45 units apart from y = 80, so row 0 is at 80, row 1 at 35 and
                // row 2 at -10. Score is right-aligned at x 200, level at 270 and gamertag
                // left-aligned at -305.
                entry.score = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(200, 80 - 45 * i), HorizontalAlignment.Right), 40);
                entry.gamertag = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-305, 80 - 45 * i), HorizontalAlignment.Left), 40);
                entry.level = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(270, 80 - 45 * i), HorizontalAlignment.Right), 40);

                // The swatch sits 8 units below its row's text y, so row 1 is at 27. Its diffuse
                // and specular are set per entry for the HighscoreColor shader.
                entry.color = new Sized2DRectangleMesh(new Vector2(26), TextureManager.Textures["GUI/HighscoreColor"]);
                entry.color.Offset = new Vector2(290, 80 - 8 - 45 * i);
                entry.color.Shader = ShaderManager.Shaders["HighscoreColor"];

                entries.Add(entry);

                item.addMesh(entry.score);
                item.addMesh(entry.gamertag);
                item.addMesh(entry.level);
                item.addMesh(entry.color);
            }

            // Column headers sit at y 120, above row 0 at 80, and are aligned to match their
            // columns.
            TextMesh label = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(200, 120), HorizontalAlignment.Right), 40);
            label.Diffuse = GameTemplate.DialogTitleColor;
            label.Text = LanguageManager.Texts["SCORE"];
            item.addMesh(label);

            label = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(300, 120), HorizontalAlignment.Right), 40);
            label.Diffuse = GameTemplate.DialogTitleColor;
            label.Text = LanguageManager.Texts["LEVEL"];
            item.addMesh(label);

            label = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-305, 120), HorizontalAlignment.Left), 40);
            label.Diffuse = GameTemplate.DialogTitleColor;
            label.Text = LanguageManager.Texts["NAME"];
            item.addMesh(label);

            item.Motion.Translation = new Vector3(0, -45, 0);

            this.addElement(item);

            this.selector = selector;
        }

        protected override void DoUpdate()
        {
            int selectedOption = selector.CurrentOption;
            int currentPage = selector.CurrentPage;

            // Text is rewritten only when the option or page has changed since the last update,
            // not every frame.
            if (selectedOption != lastOption || currentPage != lastPage)
                UpdateData(selectedOption);

            lastPage = currentPage;
            lastOption = selectedOption;

            base.DoUpdate();
        }

        private void UpdateData(int selectedOption)
        {           
            List<MHHighscore> scores = selector.GetEntries();

            int i = 0;
            // At most entries.Count rows are filled, so extra scores from GetEntries are not
            // shown. A null score leaves that row's earlier text in place.
            for (; i < Math.Min(entries.Count, scores.Count); i++)
            {
                // HighScoreEntry is a struct, so entry is a copy. Its fields still refer to the
                // shared meshes, so setting their properties changes the displayed row.
                var entry = entries[i];

                var highscore = scores[i];
                if(highscore != null)
                {
                    // Rank is row index plus BaseItem plus one, so with BaseItem 10 the third row
                    // (i = 2) shows 13.
                    entry.gamertag.Text = String.Format("{0}. {1}", GameMath.IntToString(i + selector.BaseItem + 1), highscore.Gamer);
                    entry.level.Text = GameMath.UIntToString(highscore.MaxLevel);
                    entry.score.Text = GameMath.LongToString(highscore.Score, "#,0");

                    // In a global table, local scores use the title colour and all others use
                    // white; the colour set on the gamertag is copied to score and level.
                    var rowColor = entry.gamertag.Diffuse = (selector.IsGlobal && highscore.IsLocal) ?
                        GameTemplate.DialogTitleColor : Color.White;

                    entry.score.Diffuse = rowColor;
                    entry.level.Diffuse = rowColor;

                    // The primary car colour goes in the material diffuse and the secondary in the
                    // specular.
                    entry.color.FirstMaterial.Diffuse = CarColors.GetDiffuseColor(highscore.primaryColor);
                    entry.color.FirstMaterial.Specular = CarColors.GetDiffuseColor(highscore.secondaryColor);
                }
            }

            // Any rows past the returned scores are cleared and their swatch made transparent. For
            // example, with ten rows and three scores, rows 3 to 9 are blanked.
            for (; i < entries.Count; i++)
            {
                var entry = entries[i];
                entry.gamertag.Text = "";
                entry.score.Text = "";
                entry.level.Text = "";

                entry.color.FirstMaterial.Diffuse = Microsoft.Xna.Framework.Graphics.Color.TransparentWhite;
                entry.color.FirstMaterial.Specular = Color.TransparentWhite;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public Barrage.Element Element
        {
            get { return this; }
        }

        public float Height
        {
            // Adds back the 225 units the selector was moved by in the constructor.
            get { return selectorItem.Height + 225; }
        }
    }
}
