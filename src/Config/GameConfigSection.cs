/*
 * Keeps the car color choice and a units flag in a config section named "Game". The constructor
 * registers four items with defaults. Gather copies the current car colors from CarColors into the
 * items, and Apply runs the base Apply and then pushes the stored items back into CarColors.
 * MetricalUnits reads and writes its item directly, so neither Gather nor Apply touches it.
 */
using Microsoft.Xna.Framework;
using MotorHeat.Logic;
using Quasar.GameUtils.Config;
using System.Globalization;
namespace MotorHeat.Config
{
    public class GameConfigSection : ConfigSection
    {
        #region Fields and initialization

        private const string GAME = "Game";
        private const string COLOR_PRIMARY = "Color_Primary";
        private const string COLOR_SECONDARY = "Color_Secondary";
        private const string COLOR_PATTERN = "Color_Pattern";
        private const string METRICAL_UNITS = "Metrical_units";
        
	    public bool MetricalUnits {
		    get
		    {
		        return GetItem<bool>(METRICAL_UNITS).Value;
		    }
		    set
		    {
		        GetItem<bool>(METRICAL_UNITS).Value = value;
		    }
	    }

        public GameConfigSection():base(GAME)
        {
            // The two colors are stored as Vector2 values rather than Color, and the pattern as an
            // int. Gather and Apply read them back with the same types.
            AddItem(ConfigParameter.CreateVector2Parameter(COLOR_PRIMARY, new Vector2(0.628f, 0.235f)));
            AddItem(ConfigParameter.CreateVector2Parameter(COLOR_SECONDARY, new Vector2(0.1418f, 0.384f)));
            AddItem(ConfigParameter.CreateIntParameter(COLOR_PATTERN, 0));
            // Defaults to true only when the current culture's two-letter language name is "EN",
            // in any case.
            AddItem(ConfigParameter.CreateBoolParameter(METRICAL_UNITS, CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpperInvariant() == "EN"));
        }
        #endregion

        #region Logic

        protected override void Gather()
        {
            // This is the reverse of Apply: the live CarColors.ColorConfig values overwrite
            // whatever the items held.
            GetItem<Vector2>(COLOR_PRIMARY).Value = CarColors.ColorConfig.primaryColor;
            GetItem<Vector2>(COLOR_SECONDARY).Value = CarColors.ColorConfig.secondaryColor;
            GetItem<int>(COLOR_PATTERN).Value = CarColors.ColorConfig.pattern;
        }

        public override void Apply()
        {
            base.Apply();

            // The base Apply runs first, and then a new ColorConfiguration is built from all three
            // color items together and handed to CarColors.SetColor.
            CarColors.SetColor(new ColorConfiguration()
            {
                primaryColor = GetItem<Vector2>(COLOR_PRIMARY).Value,
                secondaryColor = GetItem<Vector2>(COLOR_SECONDARY).Value,
                pattern = GetItem<int>(COLOR_PATTERN).Value
            });
        }
        #endregion
    }
}
