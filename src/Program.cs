using Barrage.Global;

namespace MotorHeat
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Constructor arguments set a 1280 by 720 back buffer; the flags' meanings follow
            // Engine's signature.
            Engine engine = new Engine(1280, 720, true, true, false);
            engine.Run(new MotorHeatGame());
        }
    }
}
