// Stand-in for the Barrage engine: Barrage.GameUtils.Game.BaseGame, the game's life cycle. Real:
// first-time load (config, template, preload), splash, section switching at the end of a frame (the
// old section disposed), GoToMainMenu, FinishGame.
using System;
using System.IO;
using Barrage.Global;

namespace Barrage.GameUtils.Game
{
    /// <summary>The base game's states.</summary>
    public static class GameStates
    {
        public const int FirstTimeLoadState = 0;
        public const int LoadState = 1;
        public const int SetControlState = 2;
        public const int HelpScreenState = 3;
        public const int MenuState = 4;
    }

    /// <summary>Section ids the base game knows.</summary>
    public enum GameSectionId
    {
        MAIN_MENU_3D_SECTION = 0,
        SPLASH_SECTION = 3,
        SETTINGS_GRAPHICS_3D_SECTION = 17,
    }

    public abstract class BaseGame
    {
        static string containerName;
        /// <summary>Name of the storage container that holds the save data.</summary>
        public static string ContainerName { get { return containerName; } }

        protected int state = GameStates.FirstTimeLoadState;
        GameSection currentSection;
        GameSection nextSection;
        int nextSectionId = -1;

        public GameSection CurrentSection { get { return currentSection; } }

        protected BaseGame(string name)
        {
            containerName = name;
        }

        /// <summary>The section to switch to at the end of this frame.</summary>
        public GameSection NextGameSection
        {
            get { return nextSection; }
            set { nextSection = value; }
        }

        /// <summary>The id of the section to switch to at the end of this frame (see GetSection).</summary>
        public int NextGameSectionId
        {
            get { return nextSectionId; }
            set { nextSectionId = value; }
        }

        public virtual void LoadConfig() { }
        protected virtual void LoadTemplate() { }
        protected virtual void PreloadThings() { }
        protected virtual bool IsSignInSafe(int state) { return true; }
        protected virtual bool IsMenuState(int state) { return true; }

        /// <summary>Preload is done at start-up, so there is nothing to wait for.</summary>
        public void WaitForPreloadFinish() { }

        /// <summary>Loads every asset of a content folder as T (a blank placeholder each).</summary>
        protected void preloadAssetDir<T>(string dir)
        {
            string path = Path.Combine(AppContext.BaseDirectory, Engine.ContentManager.RootDirectory, dir);
            if (!Directory.Exists(path)) return;
            foreach (string file in Directory.GetFiles(path))
                Engine.ContentManager.Load<T>(dir + Path.GetFileNameWithoutExtension(file));
        }

        public virtual GameSection GetSection(int sectionId)
        {
            return null;
        }

        public void GoToMainMenu()
        {
            NextGameSectionId = (int)GameSectionId.MAIN_MENU_3D_SECTION;
        }

        /// <summary>One frame: the first one loads the game, the others run the current section.</summary>
        public virtual void MainLoop()
        {
            if (state == GameStates.FirstTimeLoadState)
            {
                LoadConfig();
                LoadTemplate();
                PreloadThings();
                state = GameStates.MenuState;
                NextGameSectionId = (int)GameSectionId.SPLASH_SECTION;
            }
            else if (currentSection != null)
            {
                currentSection.MainLoop();
                currentSection.UpdateScenes();
            }
            SwitchSection();
        }

        void SwitchSection()
        {
            GameSection next = nextSection;
            if (next == null && nextSectionId >= 0)
            {
                next = GetSection(nextSectionId);
                if (next == null) Console.WriteLine("? no section with id " + nextSectionId);
            }
            nextSection = null;
            nextSectionId = -1;
            if (next == null || next == currentSection) return;
            if (currentSection != null) currentSection.Dispose();
            currentSection = next;
            Console.WriteLine("== " + next.GetType().Name);
            next.InitSection();
        }

        /// <summary>Ends the game: the engine stops after this frame.</summary>
        public virtual void FinishGame()
        {
            Engine.Instance.Exit();
        }
    }
}
