/*
 * Rebuilds the flare list on every update: two tail lights per traffic car, two orange indicators
 * for each lane-changing car, and two jittering player lights while play is running. Each flare
 * matrix is a car-local offset translation multiplied by the car's world matrix, and UpdateData is
 * called once after the list is full.
 */
using Barrage;
using Barrage.Global;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotorHeat.Logic.Stage;
using Wool.Meshes;
using MotorHeat.Logic.Entities;

namespace MotorHeat.Items.Game {
	internal class FlaresItem : Item {
		Stage stage;
		FlareMesh flares;

		
		/// <summary>
		/// Returns a flare offset in car-local space; modelIndex 1 sits slightly further back (2.85
		/// vs 2.8), every other car type uses the default, and rightSide mirrors X to the right-hand
		/// lamp.
		/// </summary>
		Vector3 FlareTranslation(bool rightSide, bool changeLane, int modelIndex) {
			Vector3 translation;
			switch(modelIndex) {
				default: {
					translation = changeLane ? new Vector3(-0.85f, 0.9f, 2.8f) : new Vector3(-0.7f, 0.9f, 2.8f);
					break;
				}
				case 1:{
					translation = changeLane ? new Vector3(-0.85f, 0.9f, 2.85f) : new Vector3(-0.7f, 0.9f, 2.85f);
					break;
				}
			}
			if(rightSide) {
				translation.X = -translation.X;
			}
			return translation;
		}

		/// <summary>
		/// These fixed player offsets equal the modelIndex 1 values of FlareTranslation, so the
		/// player's lights don't depend on car type.
		/// </summary>
		static Vector3 LeftPlayer = new Vector3(-0.7f, 0.9f, 2.85f);
		static Vector3 RightPlayer = new Vector3(0.7f, 0.9f, 2.85f);
		bool showFlares = true;
		public bool ShowFlares {
			set {
				showFlares = value;
			}
		}
		float opacity = 0;
		public FlaresItem(Stage stage) : base() {
			this.stage = stage;
			flares = new FlareMesh();
			addMesh(flares);
		}

		protected override void DoUpdate() {		
			flares.FlaresData.Clear();
			// opacity starts at 0 and is damped toward 1 when flares are shown or 0.5 when not;
			// traffic flares are skipped while it is at most 0.01.
			opacity = GameMath.Damping(opacity, showFlares ? 1 : 0.5f, 0.99f);
			//Traffic
			if(opacity > 0.01f) {
				// Only the tail-light colour fades with opacity; the indicator colour stays at
				// full strength.
				Color trafficColor = new Color(1 * opacity, 0.25f * opacity, 0.25f * opacity);
				Color changeLaneColor = new Color(1, 0.5f, 0);
				foreach(Traffic t in stage.TrafficCars) {
					Matrix w = t.WorldMatrix;
					// Tail lights of a lane-changing car drop to intensity 0.2 so that its
					// indicators stand out.
					flares.FlaresData.Add(new FlareData(Matrix.CreateTranslation(FlareTranslation(false, false, (int)t.CarType)) *w, trafficColor, t.ChangeLanes ? 0.2f : 1));
					flares.FlaresData.Add(new FlareData(Matrix.CreateTranslation(FlareTranslation(true, false, (int)t.CarType)) *w, trafficColor, t.ChangeLanes ? 0.2f : 1));
					if(t.ChangeLanes) {
						float intensity = 0.8f;
						// The left indicator brightens to 1.2 only while the car is changing lane
						// with LateralDirection false; the right one below does so with it true.
						if(t.IsChanging && !t.LateralDirection) {
							intensity = 1.2f;
						}
						flares.FlaresData.Add(new FlareData(Matrix.CreateTranslation(FlareTranslation(false, true, (int)t.CarType)) *w, changeLaneColor, intensity));
						intensity = 0.8f;
						if(t.IsChanging && t.LateralDirection) {
							intensity = 1.2f;
						}
						flares.FlaresData.Add(new FlareData(Matrix.CreateTranslation(FlareTranslation(true, true, (int)t.CarType)) *w, changeLaneColor, intensity));
					}
					
				}
			}
			//Player
			if(stage.StageState != StageState.Crashed) {
				Color playerColor = new Color(1, 0.25f, 0.25f);
				Matrix w = stage.PlayerCar.WorldMatrix;
				float jitterAmplitude = GameMath.Interpolate(0.0125f, 0.0375f, stage.PlayerCar.BoostLevel);
				float jitterY = 0;
				// Jitter applies while playing or starting and is scaled by boost between 0.0125
				// and 0.0375, but player flares are only added while the stage is playable.
				if(stage.IsInPlayableState || stage.StageState == StageState.Starting) {
					jitterY = (GameMath.Random.NextFloat() -0.3f) * jitterAmplitude;
				}
				if(stage.IsInPlayableState) {
					flares.FlaresData.Add(new FlareData(Matrix.CreateTranslation(LeftPlayer + new Vector3(0, jitterY, 0)) *w, playerColor, 0.2f + opacity));
					flares.FlaresData.Add(new FlareData(Matrix.CreateTranslation(RightPlayer + new Vector3(0, jitterY, 0)) *w, playerColor, 0.2f + opacity));
				}
			}
			flares.UpdateData();
			base.DoUpdate();
		}
	}
}
