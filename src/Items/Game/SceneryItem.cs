/*
 * Copies the stage's logic scenery into a single render mesh. The constructor creates and
 * registers the mesh. Each update rebuilds the mesh's scenery list with the world matrix and
 * type-derived model index of every stage scenery item.
 */
using System;
using System.Collections.Generic;

using Barrage;
using MotorHeat.Logic.Stage;

namespace MotorHeat.Items.Game
{
    class SceneryItem : Item
    {
        private SceneryMesh mesh;
        private MotorHeat.Logic.Stage.Stage stage;

        public SceneryItem(MotorHeat.Logic.Stage.Stage stage)
        {
            this.stage = stage;

            this.mesh = new SceneryMesh();
            addMesh(this.mesh);
        }

        protected override void DoUpdate()
        {
            List<SceneryMesh.SceneryData> data = this.mesh.SceneryDataList;
            // The list is cleared first so that removed items vanish and kept ones are not added
            // twice.
            data.Clear();
            foreach (MotorHeat.Logic.Stage.SceneryItem item in stage.SceneryItems)
            {
                SceneryMesh.SceneryData td = new SceneryMesh.SceneryData();
                td.matrix = item.WorldMatrix();
                td.modelIndex = (int)item.Type;
                data.Add(td);
            }            

            base.DoUpdate();
        }
    }
}
