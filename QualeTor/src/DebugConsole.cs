/*
 * Runs a static on-screen debug console with four pages: tunable variables, commands, timers and
 * text output. LoadContent must run before Draw, because it creates the font, SpriteBatch,
 * background texture and the rectangle shared by every page. UpdateConsole is polled each frame;
 * it compares the keyboard with the previous frame and acts on key releases. Space cycles
 * Inactive, Variables, Commands, Timing, Output and back to Inactive, and other listed keys go to
 * the current page. Game code reads tunable values, times code sections and writes output through
 * the static forwarders, and S saves the variables as XML.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;


namespace QualeTor
{
    public enum DebugInputRange
    {
        Triggers_ZeroToOne,
        Triggers_OneToZero,
    }

    public static class DebugConsole
    {
        private static DebugConsoleVariablesContainer VariablesContainer = new DebugConsoleVariablesContainer();
        private static DebugConsoleCommandsContainer CommandsContainer = new DebugConsoleCommandsContainer();
        private static DebugConsoleTimersContainer TimersContainer = new DebugConsoleTimersContainer();
        private static DebugConsoleOutputContainer OutputContainer = new DebugConsoleOutputContainer();
        /// <summary>
        /// The Variables page is the starting page even though the mode is Inactive; nothing is
        /// drawn and no page input is handled until the first Space release turns activeAndVisible
        /// on.
        /// </summary>
        private static DebugConsoleModeContainer currentContainer = VariablesContainer;

        private static SpriteFont KootenayFont = null;

        private static Texture2D consoleBackgroundTexture = null;
        private static ContentManager contentManager = null;
        private static Rectangle consoleBackgroundRect = Rectangle.Empty;
        private static SpriteBatch DrawText = null;

        /// <summary>
        /// This flag is derived from mode after each Space release. It gates Draw and all input
        /// except the mode switch.
        /// </summary>
        private static bool activeAndVisible = false;
        private static DebugConsoleMode mode = DebugConsoleMode.Inactive;

        /// <summary>
        /// Holds the previous frame's keyboard state between calls, so that a key counts once, on
        /// the frame it goes from down to up.
        /// </summary>
        private static KeyboardState keyboardState = new KeyboardState();

        /// <summary>
        /// Only these keys are handed to the current page. Space is also in the list, so the
        /// release that switches modes is passed to the newly selected page as well. S is not in
        /// the list and is handled separately for Save.
        /// </summary>
        private static Keys[] keysToCheck = { Keys.Q, Keys.A, Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.Space, Keys.Enter, Keys.D, Keys.P,
                                           Keys.C, Keys.V, Keys.OemPeriod, Keys.Back, Keys.Delete, Keys.D0, Keys.D1, Keys.D2, Keys.D3, Keys.D4, 
                                               Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9, Keys.R, Keys.OemMinus };


        private static string saveFolderName = "SaveFolderNameHere";

        /// <summary>
        /// Requires an IGraphicsDeviceService in gameServices, because the device is taken straight
        /// from it. The method returns true in every case.
        /// </summary>
        public static bool LoadContent(GameServiceContainer gameServices, string saveDataName)
        {
            IGraphicsDeviceService graphicsDeviceService =
                (IGraphicsDeviceService)gameServices.GetService(typeof(IGraphicsDeviceService));
            GraphicsDevice graphicsDevice = graphicsDeviceService.GraphicsDevice;

            // Save data folder name.
            saveFolderName = saveDataName;

            // Get screen width and height.
            int screenWidth = graphicsDevice.PresentationParameters.BackBufferWidth;
            int screenHeight = graphicsDevice.PresentationParameters.BackBufferHeight;

            int consoleWidth = 256;
            int consoleHeight = 128;

            // Load Fonts
            contentManager = new ResourceContentManager(gameServices, Resource1.ResourceManager);
            KootenayFont = contentManager.Load<SpriteFont>("KootenayXBOX");

            // Background rectangle.
            consoleBackgroundRect = new Rectangle((screenWidth / 2) - (consoleWidth / 2), screenHeight - (consoleHeight * 5 / 4), consoleWidth, consoleHeight);
            // Every page reads this static rectangle to place its text inside the background.
            DebugConsoleModeContainer.ConsoleBackgroundRect = consoleBackgroundRect;

            DrawText = new SpriteBatch(graphicsDevice);

            // Create background texture.
            CreateBackgroundTexture(graphicsDevice);

            return true;
        }

        private static void CreateBackgroundTexture(GraphicsDevice graphicsDevice)
        {
            consoleBackgroundTexture = new Texture2D(graphicsDevice, 8, 8, 1, TextureUsage.None, SurfaceFormat.Color);

            Color[] consoleBackgroundTextureColors = new Color[64];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    // Every pixel is black. Alpha depends only on the row, 0.2 + i/7, so it rises
                    // from 0.2 on the top row; stretched over the box, this gives a vertical fade.
                    consoleBackgroundTextureColors[j + (i * 8)] = new Color(new Vector4(0f, 0f, 0.0f, 0.2f + i / 7f));
                }
            }

            consoleBackgroundTexture.SetData<Color>(consoleBackgroundTextureColors);
        }

        public static void UpdateConsole()
        {
            ProcessUserInput();
        }

        public static void Draw()
        {
            if (!activeAndVisible)
                return;

            // SaveStateMode.SaveState restores the device state after End, so the console's
            // drawing does not change the game's render settings.
            DrawText.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // Draw background.
            DrawText.Draw(consoleBackgroundTexture, consoleBackgroundRect, Color.White);

            if (currentContainer != null)
            {
                currentContainer.Draw(DrawText, KootenayFont);
            }

            DrawText.End();
        }

        /// <summary>
        /// The GetVariable overloads pass a per-type step to the variables page: 0.1 for floats, 1
        /// for ints and none for bools. The Get...Variable forms pass only the name.
        /// </summary>
        public static float GetVariable(string Name, float InitialValue)
        {
            return VariablesContainer.UseDebugVariable(Name, InitialValue, 0.1f);
        }

        public static float GetVariable(string Name, float InitialValue, float IncrDecrAmount)
        {
            return VariablesContainer.UseDebugVariable(Name, InitialValue, IncrDecrAmount);
        }

        public static float GetFloatVariable(string Name)
        {
            return VariablesContainer.UseDebugFloatVariable(Name);
        }

        public static int GetVariable(string Name, int InitialValue)
        {
            return VariablesContainer.UseDebugVariable(Name, InitialValue, 1);
        }

        public static int GetVariable(string Name, int InitialValue, int IncrDecrAmount)
        {
            return VariablesContainer.UseDebugVariable(Name, InitialValue, IncrDecrAmount);
        }

        public static int GetIntegerVariable(string Name)
        {
            return VariablesContainer.UseDebugIntVariable(Name);
        }

        public static bool GetVariable(string Name, bool InitialValue)
        {
            return VariablesContainer.UseDebugVariable(Name, InitialValue);
        }

        public static bool GetBoolVariable(string Name)
        {
            return VariablesContainer.UseDebugBoolVariable(Name);
        }

        public static void RegisterCommand(string commandName, DebugConsoleCommandDelegate command)
        {
            CommandsContainer.RegisterCommand(commandName, command);
        }

        private static void ProcessUserInput()
        {
            // Get current keyboard state.
            KeyboardState oldKeyboardState = keyboardState;

            keyboardState = Keyboard.GetState();

            // Check if we want to switch the debug console mode.
            if ((keyboardState.IsKeyUp(Keys.Space) && oldKeyboardState.IsKeyDown(Keys.Space)))
            {
                // Modes = Inactive, Variables, Commands, Timing, Output, Inactive...

                switch (mode)
                {
                    case DebugConsoleMode.Inactive:
                        mode = DebugConsoleMode.Variables;
                        currentContainer = VariablesContainer;
                        currentContainer.HasJustAcquiredFocus();
                        break;
                    case DebugConsoleMode.Variables:
                        mode = DebugConsoleMode.Commands;
                        currentContainer = CommandsContainer;
                        currentContainer.HasJustAcquiredFocus();
                        break;
                    case DebugConsoleMode.Commands:
                        mode = DebugConsoleMode.Timing;
                        currentContainer = TimersContainer;
                        currentContainer.HasJustAcquiredFocus();
                        break;
                    case DebugConsoleMode.Timing:
                        mode = DebugConsoleMode.Output;
                        currentContainer = OutputContainer;
                        currentContainer.HasJustAcquiredFocus();
                        break;
                    // Any unexpected mode falls through to the Output case and closes the console.
                    // Closing calls no HasJustAcquiredFocus because no page is selected.
                    default:
                    case DebugConsoleMode.Output:
                        mode = DebugConsoleMode.Inactive;
                        currentContainer = null;
                        break;
                }

                activeAndVisible = (!(mode == DebugConsoleMode.Inactive));

            }


            if (!activeAndVisible)
                return;

            // Save opens the device selector without blocking; the write happens later in
            // SaveFiles.
            if ((keyboardState.IsKeyUp(Keys.S) && oldKeyboardState.IsKeyDown(Keys.S)))
            {
                Save();
            }

            // Check for up or down changes.
            if (currentContainer != null)
            {
                // Every listed key released this frame is forwarded in array order, so several
                // releases in one frame are each handled.
                for (int numKeysToCheck = keysToCheck.GetLength(0), i = 0; i < numKeysToCheck; i++)
                {
                    if ((keyboardState.IsKeyUp(keysToCheck[i]) && oldKeyboardState.IsKeyDown(keysToCheck[i])))
                    {
                        currentContainer.HandleUserInput(keysToCheck[i]);
                    }
                }
            }

            // Memory is sampled only while the timing page is showing, so its Bytes/Sec figure
            // advances only then.
            if (currentContainer == TimersContainer)
            {
                TimersContainer.CheckMemoryAllocated();
            }
        }

        /// <summary>
        /// After this, the next Space release reopens the console at the Variables page.
        /// </summary>
        public static void CloseConsole()
        {
            mode = DebugConsoleMode.Inactive;
            currentContainer = null;
            activeAndVisible = false;
        }

        private const string variablesFileName = "DebugConsoleVariables.xml";

        /// <summary>
        /// The storage-device selector's callback for Save: writes the variables to the save
        /// folder named in LoadContent.
        /// </summary>
        public static void SaveFiles(IAsyncResult res)
        {
            // Completes the selection started by Save. A null or disconnected device leaves
            // nothing written.
            StorageDevice device = Guide.EndShowStorageDeviceSelector(res);
            if (device == null || !device.IsConnected)
                return;
            using (StorageContainer container = device.OpenContainer(saveFolderName))
            using (FileStream stream = File.Create(Path.Combine(container.Path, variablesFileName)))
            {
                new XmlSerializer(typeof(DebugConsoleVariable[])).Serialize(stream, VariablesContainer.GetVariables());
            }
        }

        public static void Save()
        {
            Guide.BeginShowStorageDeviceSelector(SaveFiles, null);
        }

        /// <summary>
        /// Reads the saved variables back, so that their first use returns the saved values.
        /// </summary>
        public static void Load()
        {
            // Starting the selector with no callback and ending it at once makes Load wait until a
            // device is chosen. A missing file returns with the variables unchanged.
            StorageDevice device = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null));
            if (device == null || !device.IsConnected)
                return;
            using (StorageContainer container = device.OpenContainer(saveFolderName))
            {
                string path = Path.Combine(container.Path, variablesFileName);
                if (!File.Exists(path))
                    return;
                using (FileStream stream = File.OpenRead(path))
                {
                    VariablesContainer.SetVariables((DebugConsoleVariable[])new XmlSerializer(typeof(DebugConsoleVariable[])).Deserialize(stream));
                }
            }
        }

        /// <summary>
        /// Timers are keyed by name. Calling StartTiming and then StopTiming with the same name
        /// around a section records its duration.
        /// </summary>
        public static void StartTiming(string thingBeingTimed)
        {
            TimersContainer.StartTiming(thingBeingTimed);
        }

        public static void StopTiming(string thingBeingTimed)
        {
            TimersContainer.StopTiming(thingBeingTimed);
        }

        public static void CountNumberOfTimeThrough(string thingToCount)
        {
            TimersContainer.StartCounting(thingToCount);
        }

        public static void WriteToOutput(string name, string stringOutput)
        {
            OutputContainer.WriteVariableToOutputWindow(name, stringOutput);
        }
    }
}
