/*
 * Turns each close overtake reported by the stage into a floating "good pass" or "expert pass"
 * sprite on the HUD. The constructor builds two particle emitters and subscribes to the stage's
 * traffic-passed event. The handler grades the pass by lateral gap and picks a road point beside
 * the player. It projects that point through the road camera, maps it back through the HUD camera
 * and emits one particle there. Both cameras are write-only properties and must be assigned before
 * the first event fires.
 */
using System;

using Barrage.Elements;
using Barrage.Items;
using Barrage.Meshes.Text;
using Barrage.GameUtils.Scores;
using Barrage.Textures;
using Barrage.Shaders;

using MotorHeat.Logic;
using MotorHeat.Logic.Stage;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage;
using MotorHeat.Logic.Entities;

namespace MotorHeat.Items.Game
{
    class SkilledPassItem : Node // Display goodPass and expertPass on player's direction
    {
        ParticleEmitter goodPassParticles;
        ParticleEmitter expertPassParticles;

        Stage stage;
        Camera roadCamera;
        Camera hudCamera;

        public Camera RoadCamera
        {
            set { roadCamera = value; }
        }
        public Camera HUDCamera
        {
            set { hudCamera = value; }
        }

        public SkilledPassItem(Stage stage)
        {
            this.stage = stage;

            // goodPass
            goodPassParticles = new ParticleEmitter(TextureManager.Textures["GoodPass"], 5);
            // Birth rate zero means the emitter spawns nothing on its own; particles appear only
            // through Emit in the handler.
            goodPassParticles.birthRate = 0;
            goodPassParticles.lifespan = .6f;
            goodPassParticles.randomColor = Vector3.Zero;
            goodPassParticles.baseSize = 60e3f;
            goodPassParticles.linearSizeVariation = -10e3f;
            goodPassParticles.baseSpeed = new Vector3(0, 100, 0);
            goodPassParticles.randomSpeed = new Vector3(200, 50, 0);
            goodPassParticles.baseColor = Vector3.One;
            goodPassParticles.gravity = new Vector3(0, -300, 0);

            goodPassParticles.Mesh.Shader = ShaderManager.Shaders["AlphaParticle"];

            addElement(goodPassParticles);
            
            // expertPass
            expertPassParticles = new ParticleEmitter(TextureManager.Textures["ExpertPass"], 5);
            expertPassParticles.birthRate = 0;
            expertPassParticles.lifespan = .6f;
            expertPassParticles.baseColor = Vector3.One;
            expertPassParticles.randomSize = 0;
            expertPassParticles.randomColor = Vector3.Zero;
            expertPassParticles.gravity = new Vector3(0, -300, 0);
            expertPassParticles.baseSpeed = new Vector3(0, 100, 0);
            expertPassParticles.randomSpeed = new Vector3(200, 50, 0);
            expertPassParticles.baseSize = 60e3f;
            expertPassParticles.linearSizeVariation = -10e3f;

            expertPassParticles.Mesh.Shader = ShaderManager.Shaders["AlphaParticle"];

            addElement(expertPassParticles);

            stage.OnTrafficPassed += new Stage.TrafficHandler(OnTrafficPassed);
        }

        private void OnTrafficPassed(Stage s, Traffic t, bool valid)
        {
            if (!valid)
                return;

            // Comprobate if it is close enough
            float distance = t.RoadPosition.X - s.PlayerCar.RoadPosition.X;

            // The sign of the X difference is kept for choosing a side, but only its magnitude is
            // graded: a gap wider than SkilledPassDistance earns nothing, and one strictly below
            // ExpertPassDistance upgrades the pass to expert.
            if (Math.Abs(distance) > GameGlobals.SkilledPassDistance)
                return;

            // Expert or good pass
            bool expert = Math.Abs(distance) < GameGlobals.ExpertPassDistance;

            // The sprite anchor sits 0.6 across toward the passed car's side and one unit back
            // along the road from the player; for example, a distance of -0.3 gives an offset of
            // (-0.6, -1).
            Vector2 rp = s.PlayerCar.RoadPosition + new Vector2(distance > 0 ? .6f : -.6f, -1f);

            Matrix m = s.Road.GetMatrix(rp);
            m.Translation += new Vector3(0, 1, 0);

            Vector4 p0 = roadCamera.ProjectPoint(m.Translation);

            // Dividing by W is the perspective divide; a W near zero would blow up the division,
            // so such points are dropped and no sprite appears.
            if (Math.Abs(p0.W) > 0.00001f)
            {
                Vector3 posProj = new Vector3(p0.X, p0.Y, p0.Z);
                posProj /= p0.W;
                
                // Normalized road-camera coordinates are mapped back into HUD space, which needs
                // its own divide by W before the emitter can use them.
                Vector4 p1 = hudCamera.UnprojectPoint(posProj);

                if (Math.Abs(p1.W) > 0.00001f)
                {
                    Vector3 posNorm = new Vector3(p1.X, p1.Y, p1.Z);
                    posNorm /= p1.W;

                    if (expert)
                        expertPassParticles.Emit(posNorm);

                    else
                        goodPassParticles.Emit(posNorm);
                }
            }
        }
    }
}
