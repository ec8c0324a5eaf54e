/*
 * Scene item that renders a stage's road through a single road mesh built from the stage; updating
 * only defers to the base item.
 */
using Microsoft.Xna.Framework;
using Barrage;
using MotorHeat.Logic.Stage;
using MotorHeat.Meshes;
using Barrage.Global;

namespace MotorHeat.Items.Game
{
	class RoadItem : Item
	{
        // Stage to render
        private Stage stage;

		public RoadItem( Stage stage )
		{
            // Saves stage to render
            this.stage = stage;

            addMesh ( new RoadMesh( stage ) );
		}
        
        protected override void DoUpdate()
        {
            base.DoUpdate();
        }
    }
}
