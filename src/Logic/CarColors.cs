using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global;
using Barrage;
using Barrage.Elements;
using Barrage.Scenes;
using Barrage.GUI;
using Barrage.GUI.Controls;
using MotorHeat.Template;
using Barrage.Language;
using Microsoft.Xna.Framework.Input;
using Barrage.GUI.Controls.GroupControls;
using System.Xml.Serialization;
using System.Xml;

namespace MotorHeat.Logic
{
    /// <summary>
    /// Estructura que almnacena dos vectores de dos dimensiones, que indican los dos colores principales.
    /// </summary>
    public struct ColorConfiguration
    {
        public Vector2 primaryColor;
        public Vector2 secondaryColor;

        public int pattern;

        public Color Primary { get { return CarColors.GetDiffuseColor(primaryColor); } }
        public Color Secondary { get { return CarColors.GetDiffuseColor(secondaryColor); } }

        /// <summary>
        /// Each colour is a pair: X is the hue, Y half the brightness.
        /// </summary>
        public ColorConfiguration(Vector2 primary, Vector2 secondary, int pattern)
        {
            this.primaryColor = primary;
            this.secondaryColor = secondary;
            this.pattern = pattern;
        }

        /// <summary>
        /// The argument only picks this overload, since a struct cannot declare its own
        /// parameterless constructor.
        /// </summary>
        public ColorConfiguration(int dummy)
        {
            // estos los da al boleo. Tienen buena pinta
            primaryColor = new Vector2(0.628f, 0.235f);
            secondaryColor = new Vector2(0.1418f, 0.384f);

            pattern = 0;
        }


        #region Xml

        public static ColorConfiguration FromXml(XmlNode xn)
        {
            // Missing secondary colour or pattern are filled at random; the primary colour uses
            // the helper's own default.
            return new ColorConfiguration(
                XmlHelper.ParseXMLVector2Attribute(xn, "primaryColor"),
                XmlHelper.ParseXMLVector2Attribute(xn, "secondaryColor", GameMath.RandomVector2() * 5),
                XmlHelper.ParseXMLIntAttribute(xn, "pattern", GameMath.Random.Next(CarPatterns.Count)));
        }

        public void ToXml(XmlNode xn, XmlDocument xd)
        {
            XmlHelper.SetXMLVector2Attribute(xn, "primaryColor", primaryColor, xd);
            XmlHelper.SetXMLVector2Attribute(xn, "secondaryColor", secondaryColor, xd);
            XmlHelper.SetXMLIntAttribute(xn, "pattern", pattern, xd);
        }

        #endregion
    }

    /// <summary>
    /// Clase que contiene el acceso a los colores para carros, y las variables globales que indican cuáles usará el carro
    /// principal
    /// </summary>
    public static class CarColors
    {
        public static Color GetDiffuseColor(Vector2 rangeValue)
        {
            // Fixed saturation of 0.6; Y is doubled into the 0..2 brightness range, so Y 0.384
            // gives 0.768.
            return GetColor(rangeValue.X, .6f, 2f * rangeValue.Y);
        }

        /// <summary>
        /// Obtiene un color de HSV.
        /// </summary>
        /// <param name="hue">El Hue del color.</param>
        /// <param name="saturation">La saturación</param>
        /// <param name="luma">Y la claridad(brillo).</param>
        /// <returns>El color indicado por los parámetros.</returns>
        public static Color GetColor(float hue, float saturation, float luma)
        {
            // Hue wraps, so 1.25 is the same as 0.25; brightness is clamped to 0..2.
            hue = GameMath.Mod(hue, 1f);
            luma = GameMath.Clamp(0f, 2f, luma);
            return GameMath.HSVtoRGB(new Vector3(hue, saturation, luma));
        }



        #region Save and Load

        /// <summary>
        /// Global colour choice for the player's car, saved and loaded with the config file.
        /// </summary>
        private static ColorConfiguration colorConfig;

        public static ColorConfiguration ColorConfig
        {
            get { return colorConfig; }
        }

        public static void LoadDefaults()
        {
            colorConfig = new ColorConfiguration(0);
        }

        public static void SetColor(ColorConfiguration cc)
        {
            colorConfig = cc;
        }
        #endregion

    }
}
