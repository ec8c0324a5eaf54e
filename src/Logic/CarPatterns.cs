/*
 * Lists the compiled texture names in the content Textures/Patterns folder, loaded on the first
 * Count or GetPattern call and then kept for the rest of the run.
 */
using System.Collections.Generic;
using System.IO;
using Barrage.Global;
using XNAColor = Microsoft.Xna.Framework.Graphics.Color;

namespace MotorHeat.Logic
{
    class CarPatterns
    {
        private static List<string> carPatternsList = null;
        public const string PATTERNS_DIR = "Patterns/";

        public static int Count
        {
            get 
            {
                if (carPatternsList == null)
                    LoadCarPatternsData();

                return carPatternsList.Count;
            }
        }

        public static string GetPattern(int index)
        {
            if (carPatternsList == null)
                LoadCarPatternsData();

            return carPatternsList[index];
        }

        private static void LoadCarPatternsData()
        {
            carPatternsList = new List<string>();

            string dir = Engine.ContentManager.RootDirectory + "/Textures/" + PATTERNS_DIR;
            DirectoryInfo dirInfo = new DirectoryInfo(dir);
            // A missing folder leaves the list empty, so Count is 0 and any GetPattern index
            // throws.
            if (dirInfo.Exists == false)
                return;

            FileInfo[] files = dirInfo.GetFiles("*.xnb");

            foreach (FileInfo file in files)
            {
                string name = file.Name;
                // Drops the four-character .xnb extension, so name.xnb is stored as name.
                name = name.Substring(0, name.Length - 4);

                carPatternsList.Add(name);
            }
        }
    }
}
