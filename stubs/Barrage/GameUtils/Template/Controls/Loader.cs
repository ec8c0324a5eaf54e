// Stand-in for the Barrage engine: Barrage.GameUtils.Template.Controls.Loader, a control that loads
// something for the next section (real: startLoading, then Load runs inside the frame loop on the next
// layout update (never on a thread), then PostLoad, LoadFinished; an exception in Load raises LoadError;
// when ready, A raises OnInteraction).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Barrage.GUI;

namespace Barrage.GameUtils.Template.Controls
{
    public enum ELoadState
    {
        /// <summary>Made, loading not asked for yet.</summary>
        None,
        /// <summary>Asked for: loads on the next update.</summary>
        NotStarted,
        Loading,
        Ready,
        Error,
    }

    public delegate void LoaderHandler();

    public abstract class Loader : Control
    {
        public const string Type = "Loader";
        public override string ControlType { get { return Type; } }

        ELoadState loadState = ELoadState.None;
        public ELoadState LoadState { get { return loadState; } }

        public event LoaderHandler LoadFinished;
        public event LoaderHandler LoadError;
        /// <summary>A on a finished load.</summary>
        public event LoaderHandler OnInteraction;

        protected Loader(Layout layout) : base(layout) { }

        /// <summary>Asks for the load; it runs on the next update of the layout.</summary>
        public virtual void startLoading()
        {
            loadState = ELoadState.NotStarted;
        }

        protected abstract void Load();
        protected virtual void PostLoad() { }

        public override void Update()
        {
            if (loadState != ELoadState.NotStarted) return;
            loadState = ELoadState.Loading;
            try
            {
                Load();
                PostLoad();
            }
            catch (Exception e)
            {
                loadState = ELoadState.Error;
                Console.WriteLine("! load error: " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
                if (LoadError != null) LoadError();
                return;
            }
            loadState = ELoadState.Ready;
            if (LoadFinished != null) LoadFinished();
        }

        public override bool HandleInput()
        {
            PlayerIndex who = PlayerIndex.One;
            if (loadState != ELoadState.Ready || !Pressed(ref who, Buttons.A)) return false;
            if (OnInteraction != null) OnInteraction();
            return true;
        }
    }
}
