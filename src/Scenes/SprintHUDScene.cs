/*
 * Sprint HUD built from a fixed set of nodes on a static camera. The results node starts hidden
 * until ShowResults, and its confirmations are passed on to HUDScene subscribers. The skilled-pass
 * item gets the HUD camera here and the road camera through RoadCamera.
 */
using Barrage.Elements.Cameras;
using Barrage.Global;
using MotorHeat.Items.Game;
using MotorHeat.Logic.Stage;
using Barrage.Elements;

namespace MotorHeat.Scenes {
	internal class SprintHUDScene : HUDScene {
		SprintResultsNode results;
		SkilledPassItem skilledPassItem;

		public SprintHUDScene(Stage stage) : base(stage) {
			Camera = new StaticCamera3D();
			Add(new BasicHUDNode(stage));
			Add(new LevelUpNode(stage));
			Add(new CountdownNode(stage));
			skilledPassItem = new SkilledPassItem(stage);
			skilledPassItem.HUDCamera = Camera;
			Add(skilledPassItem);
			results = new SprintResultsNode(stage);
			results.Visible = false;
			results.OnConfirm += OnConfirm;
			Add(results);
		}

		public override Camera RoadCamera {
			set {
				skilledPassItem.RoadCamera = value;
			}
		}

		private void OnConfirm(EFinishAction action) {
			InvokeFinishConfirm(action);
		}

		public override void ShowResults() {
			results.Show();
		}
	}
}
