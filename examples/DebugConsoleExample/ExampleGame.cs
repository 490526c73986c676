/*
 * A minimal game that drives the debug console. LoadContent sets the console up, calls Load and
 * registers one command. Each Update times itself, updates the console, reads three variables and
 * writes them to one output line, and Draw draws the console. XNA calls LoadContent before the
 * first Update, so the console is set up before any of these per-frame calls.
 */
using Microsoft.Xna.Framework;
using QualeTor;

namespace DebugConsoleExample
{
    /// <summary>
    /// Hooks the engine's debug console the way a game does: LoadContent then Load, UpdateConsole
    /// every frame, Draw. One variable of each type, one command, one timer and one output line.
    /// </summary>
    public class ExampleGame : Game
    {
        GraphicsDeviceManager graphics;
        int commandRuns;

        public ExampleGame()
        {
            graphics = new GraphicsDeviceManager(this);
        }

        protected override void LoadContent()
        {
            DebugConsole.LoadContent(Services, "DebugConsoleExample");
            DebugConsole.Load();
            DebugConsole.RegisterCommand("CountRuns", CountRuns);
        }

        protected override void Update(GameTime gameTime)
        {
            DebugConsole.StartTiming("Update");
            DebugConsole.UpdateConsole();

            // The default's type picks the overload: 1.5f gives a float, 3 an int and false a
            // bool.
            float speed = DebugConsole.GetVariable("Speed", 1.5f);
            int lives = DebugConsole.GetVariable("Lives", 3);
            bool invincible = DebugConsole.GetVariable("Invincible", false);
            DebugConsole.WriteToOutput("Player", "speed " + speed + ", lives " + lives + (invincible ? ", invincible" : ""));

            DebugConsole.StopTiming("Update");
            base.Update(gameTime);
        }

        /// <summary>
        /// Runs when chosen on the console's command page, and each run rewrites the output line
        /// named CountRuns.
        /// </summary>
        void CountRuns()
        {
            commandRuns++;
            DebugConsole.WriteToOutput("CountRuns", "ran " + commandRuns + " times");
        }

        protected override void Draw(GameTime gameTime)
        {
            DebugConsole.Draw();
            base.Draw(gameTime);
        }

        static void Main()
        {
            using (ExampleGame game = new ExampleGame())
            {
                game.Run();
            }
        }
    }
}
