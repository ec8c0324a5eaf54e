/*
 * A menu entry for a Selector that reuses MenuButtonItem's highlight and animation but plays the
 * selector sound on change or interaction and rewrites its label every update to show the current
 * option with arrows where more options exist.
 */
using Barrage;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GUI.Elements;
using Barrage.GameUtils.Template;
using Microsoft.Xna.Framework.Graphics;

namespace MotorHeat.Template
{
    public class MenuSelectorItem : MenuButtonItem, GroupControlElement
    {
        private Selector selector;

        public MenuSelectorItem(Selector selector)
            : base(selector)
        {
            selector.OnChange += OnChange;
            this.selector = selector;
        }

        private void OnChange(Selector selectorChanged, int selection, string value)
        {
            GameTemplate.SelectorAudio.Start();
        }

        protected override void OnInteraction(Barrage.GUI.Controls.GroupControls.Button buttonPressed, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            GameTemplate.SelectorAudio.Start();
        }

        protected override void DoUpdate()
        {
            // Base runs first; this override then replaces the label text the base left in place.
            base.DoUpdate();
            // Each arrow slot is two characters either way, so the value keeps its position; e.g.
            // "Mode", value "X", both directions open gives "Mode: < X  >".
            text.Text = this.selector.Text + ": " + (this.selector.CanSelectPrevious ? "< " : "  ") + this.selector.CurrentOptionValue + " " + (this.selector.CanSelectNext ? " >" : "  ");
        }

        public override void Dispose()
        {
            if (selector != null)
            {
                // The button handlers are detached by base.Dispose, since the selector is also the
                // wrapped button.
                selector.OnChange -= OnChange;
            }

            selector = null;

            base.Dispose();
        }
    }
}
