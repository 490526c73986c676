// Stand-in for Microsoft XNA Framework 3.1: Game, GameTime, GameComponent, GameServiceContainer and
// GraphicsDeviceManager, with the members the game calls. Game.Run calls Initialize (which loads the
// content), then Update and Draw once a frame at a fixed 60 frames a second until Exit; Tick runs one
// frame. There is no window: the console is pad one, the keyboard and the screen (ConsolePad).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        internal GameTime(TimeSpan total) { TotalGameTime = total; }
        public TimeSpan TotalGameTime { get; private set; }
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game) { Game = game; }
        public Game Game { get; private set; }
        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public sealed class GameComponentCollection : Collection<IGameComponent> { }

    public class GameServiceContainer : IServiceProvider
    {
        Dictionary<Type, object> services = new Dictionary<Type, object>();
        public void AddService(Type type, object provider) { services[type] = provider; }
        public object GetService(Type type)
        {
            object provider;
            return services.TryGetValue(type, out provider) ? provider : null;
        }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        GraphicsDevice device;

        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public GraphicsDevice GraphicsDevice
        {
            get { return device ?? (device = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight)); }
        }
    }

    public class Game : IDisposable
    {
        bool exiting;
        long frame;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection();
            Content = new ContentManager(Services);
            IsActive = true;
        }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; set; }
        public bool IsActive { get; private set; }
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        public void Run()
        {
            Initialize();
            while (!exiting) Tick();
            UnloadContent();
        }

        /// <summary>One frame: the console's next pad state, then Update and Draw. At the end of
        /// the console's input the game exits instead, as when a player closes the window.</summary>
        public void Tick()
        {
            if (!ConsolePad.NextFrame())
            {
                Exit();
                return;
            }
            GameTime time = new GameTime(TimeSpan.FromTicks(frame * TimeSpan.TicksPerSecond / 60));
            frame++;
            Update(time);
            if (exiting) return;
            Draw(time);
            SpriteBatch.EndFrame();
            ConsolePad.WaitForFrameTime();
        }

        public void Exit() { exiting = true; }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in Components) component.Initialize();
            LoadContent();
        }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime)
        {
            foreach (IGameComponent component in Components)
            {
                GameComponent updateable = component as GameComponent;
                if (updateable != null) updateable.Update(gameTime);
            }
        }
        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose() { }
    }

    /// <summary>
    /// Pad one, the keyboard and the screen, on the console. Each line of standard input is one
    /// instruction: control names, optionally followed by a whole number, are held for that many
    /// frames (default 1) and then released for a frame; a number alone waits that many frames; '?'
    /// prints the strings that the last drawn frame drew, one a line. When standard input is
    /// redirected, frames run without waiting for the clock; at a terminal they run at 60 a second,
    /// with nothing held while no line has been typed.
    /// </summary>
    internal static class ConsolePad
    {
        static readonly HashSet<string> Controls = new HashSet<string>(new string[] {
            "A", "B", "Back", "Start", "RightShoulder", "DPadUp", "DPadDown", "DPadLeft", "DPadRight",
            "LeftStickUp", "LeftStickDown", "LeftStickLeft", "LeftStickRight",
            "RightStickUp", "RightStickDown", "RightStickLeft", "RightStickRight", "LeftTrigger", "RightTrigger" });

        static HashSet<string> held = new HashSet<string>();
        static int framesLeft;
        static bool releasePending;
        static Queue<string> typed;
        static bool typingEnded;
        static DateTime nextFrameAt = DateTime.UtcNow;

        internal static bool IsHeld(string control) { return held.Contains(control); }

        internal static bool NextFrame()
        {
            while (framesLeft == 0)
            {
                if (releasePending)
                {
                    releasePending = false;
                    held = new HashSet<string>();
                    framesLeft = 1;
                    break;
                }
                bool waiting;
                string line = ReadLine(out waiting);
                if (waiting)
                {
                    held = new HashSet<string>();
                    framesLeft = 1;
                    break;
                }
                if (line == null) return false;
                Run(line.Trim());
            }
            framesLeft--;
            return true;
        }

        static void Run(string line)
        {
            if (line.Length == 0) return;
            if (line == "?")
            {
                foreach (string text in SpriteBatch.LastDrawnFrame) Console.WriteLine(text);
                return;
            }
            List<string> names = new List<string>(line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
            int frames = 1, number;
            if (int.TryParse(names[names.Count - 1], out number) && number >= 0)
            {
                frames = number;
                names.RemoveAt(names.Count - 1);
            }
            foreach (string name in names)
            {
                Keys key;
                bool isKey = name.StartsWith("Keys.") && Enum.TryParse(name.Substring(5), out key) && Enum.IsDefined(typeof(Keys), key);
                if (!Controls.Contains(name) && !isKey)
                {
                    Console.WriteLine("Unknown control: " + name);
                    return;
                }
            }
            held = new HashSet<string>(names);
            framesLeft = frames;
            releasePending = names.Count > 0;
        }

        static string ReadLine(out bool waiting)
        {
            waiting = false;
            if (Console.IsInputRedirected) return Console.In.ReadLine();
            if (typed == null)
            {
                typed = new Queue<string>();
                Thread reader = new Thread(() =>
                {
                    string text;
                    while ((text = Console.In.ReadLine()) != null)
                        lock (typed) typed.Enqueue(text);
                    lock (typed) typingEnded = true;
                });
                reader.IsBackground = true;
                reader.Start();
            }
            lock (typed)
            {
                if (typed.Count > 0) return typed.Dequeue();
                waiting = !typingEnded;
                return null;
            }
        }

        internal static void WaitForFrameTime()
        {
            if (Console.IsInputRedirected) return;
            nextFrameAt = nextFrameAt.AddTicks(TimeSpan.TicksPerSecond / 60);
            TimeSpan wait = nextFrameAt - DateTime.UtcNow;
            if (wait > TimeSpan.Zero) Thread.Sleep(wait);
            else nextFrameAt = DateTime.UtcNow;
        }
    }
}
