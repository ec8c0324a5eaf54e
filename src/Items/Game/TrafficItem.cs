/*
 * Renders the stage's traffic and plays a pass sound when the player overtakes a car. Each update
 * rebuilds the mesh's traffic data from the stage's traffic list before the base update runs, and
 * the stage's traffic-passed event sets the sound's pan and speed.
 */
using System;
using System.Collections.Generic;
using Barrage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Barrage.Meshes.Text;
using Barrage.Global;
using MotorHeat.Logic.Entities;
using Barrage.Audios;
using Microsoft.Xna.Framework.Audio;
using MotorHeat.Logic.Stage;

namespace MotorHeat.Items.Game
{
    /// <summary>
    /// Item for representing the traffic in the road
    /// </summary>
	class TrafficItem : Item
	{
        // Mesh
        private TrafficMesh mesh;

        // Stage to render
        private Stage stage;

        // Audios
        private GroupedAudio passAudio;

        /// <summary>
        /// Write-only; passes the cube map on to the traffic mesh.
        /// </summary>
        public TextureCube Cubemap
        {
            set { mesh.Cubemap = value; }
        }

        /// <summary>
        /// Creates a new traffic item
        /// </summary>
		public TrafficItem( Stage stage )
		{
            // Saves stage to render
            this.stage = stage;

            // Adds handler for pass cars
            stage.OnTrafficPassed += new Stage.TrafficHandler( OnTrafficPassed );
            
            // Creates the traffic mesh
            mesh = new TrafficMesh();
            this.addMesh( mesh );

            // Pass items
            passAudio = new GroupedAudio();
            // Three pass sound variants share one grouped audio, which is started as a unit.
            passAudio.AddAudio( new PooledAudio( Engine.ContentManager.Load<SoundEffect>( "Sounds/CarPass" ), 5 ) );
            passAudio.AddAudio( new PooledAudio( Engine.ContentManager.Load<SoundEffect>( "Sounds/CarPass2" ), 5 ) );
            passAudio.AddAudio( new PooledAudio( Engine.ContentManager.Load<SoundEffect>( "Sounds/CarPass3" ), 5 ) );
            this.addAudio( passAudio );
		}

        /// <summary>
        /// A car was passed
        /// </summary>
        private void OnTrafficPassed( Stage s, Traffic t, bool valid )
        {
            // Lateral offset from the player divided by 2.5 and clamped to -1..1: an offset of
            // 1.25 pans to 0.5, and an offset of 4 pans fully to 1.
            passAudio.Pan = GameMath.Clamp( -1, 1, ( t.RoadPosition.X - s.PlayerCar.RoadPosition.X ) / 2.5f );
            // Random base in 1.0..1.5 plus 0.75 per boost level, capped at 2: a base of 1.2 at
            // boost level 1 gives 1.95.
            passAudio.Speed = GameMath.Clamp( 0, 2, GameMath.Random.NextFloat( 1.0f, 1.5f ) + s.PlayerCar.BoostLevel * 0.75f );
            passAudio.Start();
        }

        protected override void DoUpdate()
        {
            List<TrafficMesh.TrafficData> data = mesh.TrafficDataList;
            // Cleared and refilled on each update so the mesh shows only the current traffic.
            data.Clear();
            
            // Get all traffic data
            TrafficMesh.TrafficData d;
            foreach ( Traffic t in stage.TrafficCars )
            {
                d = new TrafficMesh.TrafficData();
                d.matrix = t.WorldMatrix;
                d.color = t.Color;
                d.roadPosition = t.RoadPosition;
                // The car type's enum value serves as the model index.
                d.modelIndex= (int)t.CarType;

                data.Add( d );
            }

            base.DoUpdate();
        }
	}
}
