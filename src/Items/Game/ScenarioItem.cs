/*
 * Item that only carries a ScenarioMesh built from the stage; its update and render overrides just
 * call the base versions.
 */
using Barrage;
using Barrage.Global;
using Barrage.Render;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotorHeat.Logic.Stage;
using MotorHeat.Meshes;

namespace MotorHeat.Items.Game {
	internal class ScenarioItem : Item {
		Stage stage;

		public ScenarioItem(Stage stage) : base() {
			this.stage = stage;
			
			addMesh(new ScenarioMesh(stage));
		}

		protected override void DoUpdate() {
			base.DoUpdate();
		}

		protected override void DoRender() {
			base.DoRender();
		}
	}
}
