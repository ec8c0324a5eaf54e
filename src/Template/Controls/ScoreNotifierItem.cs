/*
 * Shows the player's rank from a score notifier as a small tilted panel toward the lower right of
 * the screen, with a rank line and an "out of total" line below it. Each DoUpdate asks the
 * notifier for the current entry and the count, and rewrites a line only when its cached value
 * changes. Trial mode and the not-yet-ranked case replace the text and reset the caches.
 */
using System;
using Microsoft.Xna.Framework;
using Barrage;
using Barrage.Elements;
using Barrage.Meshes;
using Barrage.Language;
using Barrage.GameUtils.Template;
using Barrage.Global;
using Barrage.Textures;
using Barrage.Elements.Cameras;
using Barrage.Meshes.Text;
using Barrage.GameUtils.Scores;


namespace MotorHeat.Template.Controls
{
    class ScoreNotifierItem : Node
    {
        private ScoreNotifier notifier;
        private TextMesh rankText, totalText;
        private Item rankTextItem;
        protected Sized2DRectangleMesh bRectangle;

        /// <summary>
        /// -1 means nothing has been written yet, which forces the next ranked update to rewrite
        /// both lines.
        /// </summary>
        private int lastTotalCount = -1, lastPosition = -1;

        public ScoreNotifierItem(ScoreNotifier notifier)
        {
            this.notifier = notifier;

            bRectangle = new Sized2DRectangleMesh(new Vector2(275, 64), TextureManager.Textures["GUI/Menu_SelectedItem"]);

            Item item = new Item(bRectangle);
            item.Motion.Translation = new Vector3(0, -5, 0);
            // Random tilt of up to 0.1 radians either way, set once here and not changed by
            // DoUpdate.
            item.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.Random.NextFloat(-0.1f, 0.1f));
            addElement(item);

            rankTextItem = new Item();

            rankText = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(0.6f, new Vector2(0, 0), HorizontalAlignment.Center), 40);
            rankTextItem.addMesh(rankText);

            addElement(rankTextItem);

            Item totalTextItem = new Item();
            totalText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(0.65f, new Vector2(0, -40), HorizontalAlignment.Center), 40);
            totalTextItem.addMesh(totalText);

            addElement(totalTextItem);

            // Offset right by 0.3 of the pseudo back buffer width and down by 0.325 of its height.
            motion.Translation = new Vector3(Camera2D.PseudoBackBufferWidth * 0.3f, -Camera2D.PseudoBackBufferHeight * 0.325f, 0);
        }

        protected override void DoUpdate()
        {
            int pos;
            Highscore hs = notifier.CurrentPosition(out pos);
            int total = notifier.TotalCount;
            // In trial mode the total line keeps whatever text it last held; the rank is written
            // again once the trial ends.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                rankText.Text = "TRIAL_MODE".Translate();
                lastPosition = -1;
            }
            else if (hs != null)
            {
                if (lastPosition != pos)
                {
                    lastPosition = pos;
                    // pos is zero-based, so 0 shows as rank 1.
                    rankText.Text = string.Format(LanguageManager.Texts["RANKING_{0}"], GameMath.IntToString(pos + 1, "#,0"));
                }
                if (lastTotalCount != total)
                {
                    lastTotalCount = total;
                    totalText.Text = string.Format(LanguageManager.Texts["OUT_OF_{0}"], GameMath.IntToString(total, "#,0"));
                }
            }
            else
            {
                rankText.Text = LanguageManager.Texts["NOT_RANKED_YET"];
                totalText.Text = "";
                // Both caches are reset so that the lines are rewritten once an entry exists.
                lastPosition = lastTotalCount = -1;
            }

            base.DoUpdate();
        }
    }
}
