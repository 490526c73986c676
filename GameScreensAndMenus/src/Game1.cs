using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using DashboardAndStorage;


namespace GameScreensAndMenus
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public class Game1 : Microsoft.Xna.Framework.Game
	{
		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;

		public static Game globalGame;
		public Renderer GameRenderer;

        //The world encapsulates all entities in the world
        internal GameScreensAndMenus.World.GameWorld World;

        public GameFlowState GameState;

		/// <summary>
		/// A static referce to the game (used by other subsystems
		/// </summary>
		public static Game1 GameGlobal;

        public SaveGamesManager saveGames;


		public Game1()
		{ 
            // GamerServicesComponent has to be added before Guide or gamertag calls, including the
            // trial-mode check.
            Components.Add(new GamerServicesComponent(this));

			Game1.globalGame = this;
			graphics = new GraphicsDeviceManager(this);

            // required to set the resoltuion in release mode through a game console rather than debug
            // default is 800 by 480 if you don't do this
            // NEVER SET THIS OTHERWISE
            graphics.PreferredBackBufferHeight = 720;
            // The blend code draws into a fixed 1280x720 rectangle, so these must stay in step
            // with that.
            graphics.PreferredBackBufferWidth = 1280;
            

			Content.RootDirectory = "Content";

			// original AI code
            AIGame1_Game1();

            saveGames = new SaveGamesManager(@"OrganonGameSaves");

            OrganonInput.Initialise();
            
		}

        // framework code for the original game init
        public void AIGame1_Game1()
        {
            // GameGlobal is set before GameState and World are created, so code running inside
            // those constructors can already reach it.
            Game1.GameGlobal = this;
            GameState = new GameFlowState();

            GameRenderer = new Renderer(128);

            // 128 matches the value passed to the Renderer just above.
            this.World = new GameScreensAndMenus.World.GameWorld(128);
        }

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize()
		{
			AudioManager.Initialise();
            JoypadRumbeHack.Initialise();

            base.Initialize();
		}

		private void PlaySound(object sender, EventArgs arg)
		{
			AudioManager.PlayMenuMoveUpDownSound();
		}

		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent()
		{
            AudioManager.PlayMusic_MenuTheme();
			spriteBatch = new SpriteBatch(GraphicsDevice);

			// load the logo screen and the main components
            ScreenManager.InitialiseAndLoadLogoScreen(GraphicsDevice, Content, spriteBatch);

			// load settings and game progress from save game file
			this.LoadFromGameSave();
		}

		private void LoadFromGameSave()
		{
			GameState.LoadProgressFromGameSave();
			GameState.GetAllUserSettingsFromMenus();  // move from presumed user setting to read from menu
		}

        public void AIGame1_LoadContent()
        {
            // Emitters and particles must be connected to the polygon renderer before any of them
            // are created during world loading.
            QualeTor.EmitterManager.ConnectToRenderer(GameRenderer.polygonRenderer);
            QualeTor.Particle.ConnectToRenderer(GameRenderer.polygonRenderer);

            GameRenderer.LoadContent(GraphicsDevice, Content, spriteBatch);

            // world level content contains models, textures, shaders, and entity content
            this.World.LoadContent(GraphicsDevice, Content);  // needs model manager to be loadeded
        }
		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// all content.
		/// </summary>
		protected override void UnloadContent()
		{
            AudioManager.ReleaseObjects();
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
		{

            // While the Guide is open or the window is inactive, input and screens are frozen and
            // every rumble is switched off so pads do not keep shaking.
            if (!saveGames.IsGuidePanelUp() && IsActive)
            {
                OrganonInput.Update();

                ScreenManager.Update(gameTime);
            }
            else
            {
                JoypadRumbeHack.AllRumbleOff();
               
            }

            JoypadRumbeHack.Update();
            AudioManager.Update();

			base.Update(gameTime);
		}

		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw(GameTime gameTime)
		{
			ScreenManager.Draw(gameTime);

			base.Draw(gameTime);
		}

        public void AIGame1_ResetAndRestartLevel()
        {
            int level = GameGlobal.GameState.LevelWeWillPlay;

            AIGame1_ResetAndRestartLevel(level);
        }
        public void AIGame1_ResetAndRestartLevel(int level)
        {
            GameGlobal.GameState.SetLevelToPlay(level);
            GameGlobal.World.DebugTest_RestartLevel(level);
        }

        public void AIGame1_Update(GameTime gameTime)
        {
            // game world updates
            this.World.Update();
        }

        public void AIGame1_Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            // update cameras position etc
            GameRenderer.SetViewAndProjectionMatrix(this.World.GameCamera.GetViewMatrix(),
                this.World.GameCamera.GetProjectionMatrix(), this.World.GameCamera.GetPosition(), 
                this.World.GameCamera.GetDirection(), this.World.GameCamera.axes3D.GetAxes());

            GameRenderer.Draw(GraphicsDevice);
        }

        public static void ExitGame()
        {
            Game1.GameGlobal.Exit();
        }


	}
}
