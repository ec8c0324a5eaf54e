/*
 * Checks the car colour helpers against one another rather than against fixed tables, except for
 * one pure green. CarColors.GetColor must wrap hue into one turn and cap brightness at 2, and a
 * diffuse pair must map through GetColor. ColorConfiguration.FromXml must zero a missing
 * primaryColor, keep the attributes that are present, and give bounded values when every attribute
 * is missing. CarPatterns must name exactly four patterns.
 */
using System.Linq;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotorHeat.Logic;
using Xunit;

namespace MotorHeat.Tests
{
    /// <summary>
    /// Tests in this collection touch shared static game state, so xUnit runs them one after
    /// another.
    /// </summary>
    [Collection("Game statics")]
    public class CarColorsTests
    {
        [Fact]
        public void HueWrapsAndBrightnessClampsToTwo()
        {
            // At full saturation and brightness, a hue of one third is pure green, 0 255 0.
            Assert.Equal(new Color(0, 255, 0), CarColors.GetColor(1f / 3f, 1f, 1f));
            // Hues 1.25 and -0.75 both land on 0.25, so hue is taken modulo 1 in both directions.
            Assert.Equal(CarColors.GetColor(.25f, .6f, 1f), CarColors.GetColor(1.25f, .6f, 1f));
            Assert.Equal(CarColors.GetColor(.25f, .6f, 1f), CarColors.GetColor(-.75f, .6f, 1f));

            // Brightness 3 gives the same colour as 2, but 1.5 does not, so the cap is 2 rather
            // than 1.
            Assert.Equal(CarColors.GetColor(.5f, .6f, 2f), CarColors.GetColor(.5f, .6f, 3f));
            Assert.NotEqual(CarColors.GetColor(.5f, .6f, 1.5f), CarColors.GetColor(.5f, .6f, 2f));

            // A diffuse colour pair is (hue, half the brightness) at saturation 0.6.
            Assert.Equal(CarColors.GetColor(.1418f, .6f, .768f), CarColors.GetDiffuseColor(new Vector2(.1418f, .384f)));
        }

        [Fact]
        public void ColourConfigurationFillsMissingAttributes()
        {
            var doc = new XmlDocument();
            XmlElement node = doc.CreateElement("COLOR");
            var saved = new ColorConfiguration(new Vector2(.628f, .235f), new Vector2(1.75f, .1f), 2);
            saved.ToXml(node, doc);
            // Only the primary pair goes missing; the secondary pair and the pattern must still
            // come back as saved.
            node.RemoveAttribute("primaryColor");
            ColorConfiguration read = ColorConfiguration.FromXml(node);
            Assert.Equal(Vector2.Zero, read.primaryColor);
            Assert.Equal(saved.secondaryColor, read.secondaryColor);
            Assert.Equal(2, read.pattern);

            // An element with no attributes at all: only bounds are checked, not exact values.
            read = ColorConfiguration.FromXml(doc.CreateElement("COLOR"));
            Assert.InRange(read.secondaryColor.X, 0f, 5f);
            Assert.InRange(read.secondaryColor.Y, 0f, 5f);
            Assert.InRange(read.pattern, 0, CarPatterns.Count - 1);
        }

        [Fact]
        public void PatternsAreTheXnbFilesOfThePatternsFolderWithoutExtension()
        {
            // Sorting makes the check independent of the order in which CarPatterns numbers its
            // patterns.
            string[] names = Enumerable.Range(0, CarPatterns.Count).Select(CarPatterns.GetPattern).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "Pattern1", "Pattern2", "Pattern3", "Pattern4" }, names);
        }
    }
}
