/*
 * Control that exposes the car's primary and secondary color values for a player. The color
 * properties read CarColors.ColorConfig on every access, so they reflect the configuration most
 * recently set or loaded there rather than a copy taken when the control was built.
 */
using System;

using Barrage;
using Barrage.Global;
using Barrage.Elements;
using Barrage.GUI;
using Microsoft.Xna.Framework;
using Barrage.Input;
using Microsoft.Xna.Framework.Input;
using MotorHeat.Logic;

namespace MotorHeat.Template.Controls
{
    internal class ColorCustomization : Control
    {
        #region Constants
        public const string Type = "ColorCustomization";
        #endregion

        #region Variables

        PlayerIndex who;

        #endregion

        #region Properties
        public override string ControlType
        {
            get { return Type; }
        }

        public Vector2 PrimaryColor { get { return CarColors.ColorConfig.primaryColor; } }
        public Vector2 SecondaryColor { get { return CarColors.ColorConfig.secondaryColor; } }


        #endregion


        public ColorCustomization(PlayerIndex who, Layout layout)
            : base(layout)
        {
            this.who = who;
        }
    }
}
