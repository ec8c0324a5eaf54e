using Barrage.Global;
using Microsoft.Xna.Framework;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Meshes;
using Barrage;

namespace MotorHeat.Template.Controls
{
    /// <summary>
    /// An entry in the high score control
    /// </summary>
    struct HighScoreEntry
    {
        /// <summary>
        /// Each field is a separate text mesh, so one row draws as four meshes.
        /// </summary>
        public TextMesh gamertag;
        public TextMesh score;
        public TextMesh level;
        public Sized2DRectangleMesh color;
    }
}
