/*
 * Each update rebuilds the bonus mesh's per-instance list from the stage's current bonus items.
 * For each bonus it copies the time offset, the world matrix and the bonus type, then runs the
 * base update.
 */
using System.Collections.Generic;
using Barrage;
using Barrage.Global;
using MotorHeat.Meshes;
using Microsoft.Xna.Framework;
using MotorHeat.Logic.Stage;

namespace MotorHeat.Items.Game
{
    class BonusItem : Item
    {
        BonusMesh mesh;

        Stage stage;

        public BonusItem( Stage stage )
        {
            this.stage = stage;

            this.mesh = new BonusMesh();
            this.addMesh( this.mesh );
        }

        protected override void DoUpdate()
        {
            List< BonusMesh.BonusData > bonusDataList = this.mesh.BonusDataList;
            // The list is cleared first so that bonuses no longer on the stage are not drawn
            // again.
            bonusDataList.Clear();

            foreach ( var bonus in this.stage.BonusItems )
            {
                BonusMesh.BonusData data = new BonusMesh.BonusData();
                data.timeOffset = bonus.TimeOffset;

                data.matrix = bonus.WorldMatrix;
                // The mesh receives the enum's integer value as its model index.
                data.modelIndex = ( int )bonus.BonusType;
                bonusDataList.Add( data );
            }

            base.DoUpdate();
        }
    }
}
