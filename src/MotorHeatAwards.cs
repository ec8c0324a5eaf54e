/*
 * Award identifiers as string constants, each a lowercase key with underscores; other code names
 * an award through these fields.
 */
using System.Linq;
using Barrage.Global;

namespace MotorHeat
{
    /// <summary>
    /// Holds all awards from MotorHeat
    /// </summary>
    static class MotorHeatAwards
    {
        /// <summary>
        /// Because these are const, each key is copied into every caller when it is compiled, so an
        /// edit here reaches another assembly only after that assembly is rebuilt.
        /// </summary>
        public const string Turbocharged = "turbocharged";
        public const string BonusCandy = "bonus_candy";
        public const string AceDriver = "ace_driver";
        public const string StartingUp = "starting_up";
        public const string Midnighter = "midnighter";
        public const string Gifted = "gifted";
        public const string Elite = "elite";
        /// <summary>
        /// The key leaves out the s that the field name has; the key text, not the field name, is
        /// the value.
        /// </summary>
        public const string WorldsWorstFriend = "world_worst_friend";
        public const string Flawless = "flawless";
        /// <summary>
        /// The field and the key differ in spelling; callers get the key as written.
        /// </summary>
        public const string HelloWillamete = "hello_willamette";
        public const string BuffedUp = "buffed_up";
        public const string SkilledDriver = "skilled_driver";
        public const string ExpertDriver = "expert_driver";
        public const string TheyDoItOnPurpose = "they_do_it_on_purpose";
        public const string AllRisksInsurance = "all_risks_insurance";
        public const string ThatsMyRide = "thats_my_ride";
        public const string Booring = "booring";
        public const string Natural = "natural";
        public const string NoBrakesNoLimits = "no_brakes_no_limits";
        public const string Heated = "heated";
        public const string BillionDollarDriver = "billion_dollar_driver";
        public const string ScoreOMatic = "score_o_matic";
        public const string NowDontCrash = "now_dont_crash";
        public const string BadDay = "bad_day";
        public const string BragRights = "brag_rights";
    }
}
