/*
 * Final full-screen post-process pass that draws a texture through the "MHFinal" shader. It can
 * tint the result and, when given a stage, feeds two crash-related values to the shader on every
 * render. It draws over the existing frame without clearing colour or depth.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Barrage.Render;
using Barrage.Scenes;
using Barrage.Global;
using MotorHeat.Logic.Stage;
using Barrage.Shaders;

namespace MotorHeat.Scenes
{
    class MHFinalPass : RenderPass2D
    {
        PostprocessScene ppScene;
        Stage stage;
        
        public MHFinalPass( Texture2D texture )
            : this( texture, null )
        {

        }

        public MHFinalPass( Texture2D texture, Stage stage )
            : base( false )
        {
            this.stage = stage;

            ppScene = new PostprocessScene( texture, ShaderManager.Shaders[ "MHFinal" ] );

                        // These add the two float slots that Render writes by index, so they must
                        // exist before the first render.
                        ppScene.PostProcess.Material.FloatParameters.Add( 0f );
            ppScene.PostProcess.Material.FloatParameters.Add( 0f );

            this.addSource( ppScene );
            // Clearing is turned off so the post-processed image is drawn over the current
            // contents.
            this.MustClearColor = false;
            this.MustClearDepth = false;
            this.ZCull = false;
        }

        public Color Color
        {
            set
            {
                ppScene.PostProcess.Diffuse = value;
            }
        }

        public override void Render()
        {
            if ( stage != null )
            {
                // Each frame, slot 0 is moved toward 1 while the stage is crashed and toward 0
                // otherwise, using damping factor 0.93. This makes the change gradual instead of a
                // jump.
                ppScene.PostProcess.Material.FloatParameters[ 0 ] = GameMath.Damping( ppScene.PostProcess.Material.FloatParameters[ 0 ], stage.StageState == StageState.Crashed ? 1 : 0, 0.93f );
                // Slot 1 is interpolated between 1 and 0 by the crash time left divided by 3000.
                // For example, 1500 left gives a blend amount of 0.5.
                ppScene.PostProcess.Material.FloatParameters[ 1 ] = GameMath.Interpolate( 1f, 0f, stage.CrashedTimeLeft / 3000f );
            }

            base.Render();
        }
    }
}
