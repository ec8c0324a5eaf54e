/*
 * Abstract base for the in-race HUD. It keeps the stage and lets outside code subscribe to finish
 * confirmations, while only subclasses raise them through InvokeFinishConfirm. Each subclass must
 * accept the road camera and show results.
 */
using Barrage.Global;
using Microsoft.Xna.Framework.Input;
using Barrage.Scenes;
using MotorHeat.Logic.Stage;
using MotorHeat.Items.Game;
using Barrage.Elements;
using Barrage.Input;

namespace MotorHeat.Scenes {
	internal abstract class HUDScene : Scene2D {
		public const uint GameEndLingerTime = 3000;
		public enum EFinishAction { Retry, Continue, Exit }
		public delegate void FinishConfirmation(EFinishAction action);
		private event FinishConfirmation finishConfirmation;
		public event FinishConfirmation OnFinishConfirm {
			add {
				finishConfirmation += value;
			}
			remove {
				finishConfirmation -= value;
			}
		}
		protected Stage stage;

		public HUDScene(Stage stage) : base() {
			this.stage = stage;
		}

		protected void InvokeFinishConfirm(EFinishAction action) {
			// With no subscribers the event is null, so the call is skipped.
			if(finishConfirmation != null) finishConfirmation(action);
		}

		public abstract Camera RoadCamera {
			set;
		}

		public abstract void ShowResults();
	}
}
