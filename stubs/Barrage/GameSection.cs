// Stand-in for the Barrage engine: Barrage.GameSection, one screen of the game with its scenes and
// render processes. The engine runs its MainLoop, then updates its enabled scenes, every frame.
using System.Collections.Generic;
using Barrage.Render;

namespace Barrage
{
    public abstract class GameSection : System.IDisposable
    {
        protected List<Scene> scenes = new List<Scene>();
        protected List<RenderProcess> renderProcesses = new List<RenderProcess>();
        internal List<Scene> Scenes { get { return scenes; } }
        internal List<RenderProcess> RenderProcesses { get { return renderProcesses; } }

        /// <summary>The section's id, as the game's GetSection knows it.</summary>
        public abstract int Id { get; }

        /// <summary>Called by the engine when the section becomes the current one.</summary>
        public virtual void InitSection()
        {
            initScenes();
            initRenderProcesses();
        }

        protected virtual void initScenes() { }
        protected virtual void initRenderProcesses() { }

        public void AddScene(Scene scene) { scenes.Add(scene); }
        public void AddRenderProcess(RenderProcess process) { renderProcesses.Add(process); }

        public virtual void MainLoop() { }

        /// <summary>Updates the enabled scenes; the engine calls it after MainLoop.</summary>
        internal void UpdateScenes()
        {
            foreach (Scene s in scenes.ToArray())
                if (s.Enabled) s.Update();
        }

        public virtual void Dispose()
        {
            scenes.Clear();
            renderProcesses.Clear();
        }
    }
}
