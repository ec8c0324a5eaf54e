// Stand-in for the Barrage engine: the paging the template controls share (Credits, OtherGames,
// GameInstructions): items shown N to a page, cancel raised to OnCancel.
using System.Collections.Generic;
using Barrage.GUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Barrage.GameUtils.Template.Controls
{
    public abstract class PagedControl<T> : Control
    {
        protected readonly List<T> items = new List<T>();
        readonly int itemsPerPage;
        int page;

        /// <summary>B (or the control's own back button); true from a handler when handled.</summary>
        public event CancelHandler OnCancel;

        protected PagedControl(int itemsPerPage, Layout layout) : base(layout)
        {
            this.itemsPerPage = itemsPerPage < 1 ? 1 : itemsPerPage;
        }

        public int PageCount { get { return items.Count == 0 ? 1 : (items.Count + itemsPerPage - 1) / itemsPerPage; } }

        /// <summary>The items of the current page.</summary>
        protected IEnumerable<T> PageItems
        {
            get
            {
                for (int i = page * itemsPerPage; i < items.Count && i < (page + 1) * itemsPerPage; i++)
                    yield return items[i];
            }
        }

        /// <summary>Goes to the next page (+1) or the previous one (-1), round at the ends.</summary>
        public void Turn(int step)
        {
            page = ((page + step) % PageCount + PageCount) % PageCount;
        }

        /// <summary>A shows the next page, B cancels.</summary>
        public override bool HandleInput()
        {
            PlayerIndex who = PlayerIndex.One;
            if (Pressed(ref who, Buttons.A)) { Turn(1); return true; }
            if (Pressed(ref who, Buttons.B)) return Cancel();
            return false;
        }

        protected bool Cancel()
        {
            if (OnCancel == null) return false;
            bool handled = false;
            foreach (CancelHandler h in OnCancel.GetInvocationList()) handled |= h();
            return handled;
        }

        protected void DescribePage(List<string> lines)
        {
            if (PageCount > 1) lines.Add(string.Format("({0}/{1})", page + 1, PageCount));
        }
    }
}
