/*
 * Holds one level's simulation: the fighter, a block world of organisms, energy bolts, the sun,
 * the camera and particle emitters. Each Update advances them through an intro, a playing phase
 * and one of three outros. The constructor stores itself in a static field, so the static
 * SendMessage_ methods can be called from anywhere to fire bolts, record destroyed organisms, move
 * the camera and end the level. DebugTest_RestartLevel prepares a level by reseeding randomness,
 * rebuilding the block world and zeroing counters. Shared game state, the renderer and audio are
 * reached through Game1.GameGlobal and static managers, and the static GameplaySettings is rebuilt
 * from the level's key frames on every update.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameScreensAndMenus.Organism;
using QualeTor;
using LevelManagerAndORMReader;

namespace GameScreensAndMenus.World
{
    class GameWorld
    {
        /// <summary>
        /// Passed to SendMessage_LevelOver to choose between the death outro and a completion
        /// outro.
        /// </summary>
        public enum LevelOverReason
        {
            DiedDuringLevel,
            CompletedLevel,
        };

        // Reference to the world, initalise in constructor and becomes assessible as a private static.
        static GameWorld gameWorldInstance;

        public EnergyBoltManager energyBoltManager;
        public BlockWorld blockWorld;
        public Camera GameCamera;
        public Fighter FighterVessel;
        public SunEnergySource Sun;
        /// <summary>
        /// Counts every unpaused Update in any phase and is zeroed on restart.
        /// </summary>
        public long frameCount;
        public static GameplayTweakables GameplaySettings;
        public Emitter gSunEmitter;
        /// <summary>
        /// These counters change only while the level is in PlayingLevel (see
        /// SendMessage_OrganismDestroyed). They feed the baddie bonus and the goodie penalty in
        /// CalculateScore.
        /// </summary>
        public int goodieBlocksDestroyed;
        public int baddieBlocksDestroyed;
        /// <summary>
        /// Once-only latch for the outro. It is cleared during the first second of an outro and set
        /// when the died or game-finished branch acts after 5 seconds, so that action happens on
        /// one frame only.
        /// </summary>
        bool hack_one_time_Save;

        public GameWorld(int dimensionsInBlocks)
        {
            // GameplaySettings is static, so building a new world replaces the settings that every
            // user of GameWorld.GameplaySettings sees.
            GameplaySettings = new GameplayTweakables();
            // The last GameWorld constructed becomes the target of every static SendMessage_ call
            // that goes through gameWorldInstance.
            gameWorldInstance = this;
            energyBoltManager = new EnergyBoltManager(300);
            blockWorld = new BlockWorld(dimensionsInBlocks);
            GameCamera = new Camera();
            FighterVessel = new Fighter();
            FighterVessel.SetPosition(new Vector3(0.5f, 0.5f, 0.5f));
            Sun = new SunEnergySource();
            gSunEmitter = new SunEmitter(0.5f, 0.5f, 0.5f);
            EmitterManager.AddEmitter(gSunEmitter);
            frameCount = 0;
            // The sun is turned 225 degrees (Pi + Pi/4) about its local Y axis, then 45 degrees
            // about its local X axis. DebugTest_RestartLevel later moves it to the centre without
            // changing this rotation.
            Sun.axes.SetPosition(0, 0, 0);
            Sun.axes.RotateAroundLocalYAxis(MathHelper.Pi + MathHelper.PiOver4);
            Sun.axes.RotateAroundLocalXAxis(MathHelper.PiOver4);

            goodieBlocksDestroyed = 0;
            baddieBlocksDestroyed = 0;
        }

        public void LoadContent(GraphicsDevice graphicsDevice, ContentManager contentManager)
        {
            SunEmitter.starTexture = contentManager.Load<Texture2D>("AIGame\\Star");
        }

        public bool LoadLevel(int level)
        {
            return true; // Loaded
        }
        
        public void DebugTest_RestartLevel(int level)
        {
            hack_one_time_Save = false;

            frameCount = 0;
            goodieBlocksDestroyed = 0;
            baddieBlocksDestroyed = 0;

            // PREPARE RENDERERS
            Game1.GameGlobal.GameRenderer.ResetForNewLevel();

            // Settings are read first because the seed used next is taken from the current level.
            GameplaySettings.SetFromLevelKeyFrames();

            // RESET BASIC SYSTEMS
            GenerateRandom.SetSeed(GameplaySettings.Seed);
            // Both generators are seeded before the block world is rebuilt, so anything the
            // rebuild draws from them starts from the level's seed.
            IntTriple.SetRandomNumberSeed(GameplaySettings.Seed);

            // RESET GAME STATE
            Game1.GameGlobal.GameState.ResetCurrentScoresAndTimes();

            // RESET WORLD
            energyBoltManager.Reset(); 
            blockWorld.CreateBlockWorldFromOrganonLevel();
            GameCamera.Clear();
            FighterVessel.Clear();
            // The fighter is placed in the centre; Update_Intro then sets it to z 1.0 and glides
            // it to 0.75.
            FighterVessel.SetPosition(new Vector3(0.5f, 0.5f, 0.5f));
            Sun.axes.SetPosition(0.5f, 0.5f, 0.5f);

            // RESET AUDIO
            AudioManager.Reset3DStuffForLevelStart();
            AudioManager.PlayLevelEntrySound();
            AudioManager.PlayLevelSunSound();
            AudioManager.PlayMusic_LevelTheme();
        }

        /// <summary>
        /// Death is checked first, so a fighter that dies on the frame the last baddie goes counts
        /// as died. Both paths call SendMessage_LevelOver, which switches to an outro state, and
        /// Update_GameplayNormal, the only caller here, runs only in PlayingLevel.
        /// </summary>
        public void CheckForLevelOverOrDead()
        {
            // Well, you have won if you destroy all the baddies.
            if (FighterVessel.IsDead)
            {
                Game1.GameGlobal.GameState.didFinishLevel = false;
                Game1.GameGlobal.GameState.didDie = true;
                GameWorld.SendMessage_LevelOver(GameWorld.LevelOverReason.DiedDuringLevel);
                return;
            }
            if (blockWorld.NumberOfBaddieOrganisms <= 0)
            {
                Game1.GameGlobal.GameState.didFinishLevel = true;
                GameWorld.SendMessage_LevelOver(GameWorld.LevelOverReason.CompletedLevel);
                return;
            }
            return;
        }

        public bool IsInUserNonPausablePlace()
        {
            // True only for the died outro and the game-complete outro; OutroLevelComplete is not
            // included.
            return (Game1.GameGlobal.GameState.gameLevelState == GameLevelFlowState.OutroDied ||
                    Game1.GameGlobal.GameState.gameLevelState == GameLevelFlowState.OutroLevelComplete_GameComplete);
        }

        public void Update()
        {
            // Update game play settings.
            GameplaySettings.UpdateFromLevelSettingCurves();
            
            // Pausing skips the phase logic and both frame counters, so timed intro and outro
            // sequences resume where they stopped.
            if(Game1.GameGlobal.GameState.IsPaused)
            {
                return;
            }

            // The white flash is cleared every frame, and CheckForScreenFlash sets it again only
            // while a collision flash is running.
            StopScreenFlashSetting();
            // The phase is set before dispatch, so the frame on which FramesPlayedThisGo reaches
            // the intro duration already runs as gameplay.
            CheckGameLevelState();

            if (Game1.GameGlobal.GameState.gameLevelState == GameLevelFlowState.Intro)
            {
                Update_Intro();
            }
            else if (Game1.GameGlobal.GameState.gameLevelState == GameLevelFlowState.PlayingLevel)
            {
                Update_GameplayNormal();
                // FramesCounter measures play time only; the HUD clock, the score timing and the
                // key-frame sampling depend on it.
                Game1.GameGlobal.GameState.FramesCounter++;
            }
            else if (Game1.GameGlobal.GameState.IsPlayingOutro)
            {
                Update_Outro();
            }

            // FramesPlayedThisGo counts every unpaused frame and drives both the intro timing and
            // CheckGameLevelState.
            Game1.GameGlobal.GameState.FramesPlayedThisGo++;

            frameCount++; 
        }

        void StopScreenFlashSetting()
        {
            Game1.GameGlobal.GameRenderer.SetScreenFadeWhite(0.0f);
        }

        void Update_GameplayNormal()
        {
            // Input is read before the fighter updates, so this frame's controls take effect on
            // this frame.
            FighterVessel.ReceiveControlInput(); // We get Inputs,
            FighterVessel.Update(); // We update the fighters state.

            UpdateFighterHUD();
            
            energyBoltManager.UpdateEnergyBoltPositions();
            blockWorld.UpdateOrganisms();
            // Collisions are checked after organisms and bolts move, so they see this frame's
            // positions.
            blockWorld.CheckForCollisions();
            // Primitive batches are cleared before the emitters submit, so the renderer holds only
            // this frame's particles.
            Game1.GameGlobal.GameRenderer.polygonRenderer.RemoveAllPrimitiveBatches();
            EmitterManager.Update();
            EmitterManager.SendToRenderer(Game1.GameGlobal.GameRenderer.polygonRenderer);

            CheckForScreenFlash();
            // Runs last, so hits from this frame's collisions count toward death or completion.
            CheckForLevelOverOrDead();
        }

        void UpdateFighterHUD()
        {
            float energyLevel = Game1.GameGlobal.World.FighterVessel.GetEnergyLevel();
            int numberOfBaddies = Game1.GameGlobal.World.blockWorld.NumberOfBaddieOrganisms;
            // Converts at 60 frames per second: 90 frames gives 1.5 seconds.
            float timeInSecs = (float)(Game1.GameGlobal.GameState.FramesCounter / 60.0);

            Game1.GameGlobal.GameRenderer.HudPieRenderer.SetNumberActiveEnergyPercentage0_100(energyLevel);
            Game1.GameGlobal.GameRenderer.HudPieRenderer.SetNumberActiveOrganismSlices(numberOfBaddies);
            Game1.GameGlobal.GameRenderer.HudPieRenderer.SetTime(timeInSecs);
            Game1.GameGlobal.GameRenderer.HudPieRenderer.Update();
        }

        void CheckForScreenFlash()
        {
            if (FighterVessel.IsScreenFlashingBecauseOfCollision())
            {
                Game1.GameGlobal.GameRenderer.SetScreenFadeWhite(FighterVessel.GetScreenFlashAmount());
            }
        }

        void Update_Intro()
        {
            // t is seconds since this go began, at 60 frames per second; at frame 45, t is 0.75.
            float t = Game1.GameGlobal.GameState.FramesPlayedThisGo / 60.0f;

            // Fade Up
            float intro_fade_up_seconds = 2.0f;
            // The screen fades up from black over the first 2 seconds using SmoothStep on t, and
            // then the fade is switched off.
            if (t < intro_fade_up_seconds)
            {
                float screen_fade = 1.0f - GeneralMathsHelpers.SmoothStep(0, intro_fade_up_seconds, t);
                Game1.GameGlobal.GameRenderer.SetScreenFadeBlack(screen_fade);
            }
            else
            {
                Game1.GameGlobal.GameRenderer.SetScreenFadeOff();
            }

            // Show Text
            float total_text_display_time = 3.0f;
            if (t < total_text_display_time)
            {
                float center_of_display_time = 1.5f;
                float alpha;
                float CENTER = center_of_display_time;
                float HALF_WIDTH = 0.5f;
                // Text alpha rises with SmoothStep between 1.0 and 1.5 seconds. From 1.5 seconds
                // on it is 1 minus SmoothStep between 2.5 and 3.0, so it falls away over the last
                // half second. Nothing is drawn after 3 seconds.
                alpha = GeneralMathsHelpers.SmoothStep(CENTER - HALF_WIDTH, CENTER, t);

                if (t >= CENTER)
                {
                    alpha = 1.0f - GeneralMathsHelpers.SmoothStep(CENTER + 1.0f, CENTER + 1.5f, t);
                }
                Game1.GameGlobal.GameRenderer.SetState_DrawStartLevelTextThisFrame(GUITextColour.NotSelected(), alpha);
            }

            // Move fighter into place
            float postion_duration_seconds = 1.5f;
            if (t < postion_duration_seconds)
            {
                // The fighter glides along z from 1.0 to 0.75 over 1.5 seconds; at t = 0.75 it is
                // at z 0.875. After that its position is no longer set here.
                Vector3 pos = Vector3.Lerp(new Vector3(0.5f, 0.5f, 1.0f), new Vector3(0.5f, 0.5f, 0.75f), t / postion_duration_seconds);
                FighterVessel.SetPosition(pos);
            }

            // Fighter Update
            FighterVessel.Update();

            // HUD Update
            UpdateFighterHUD();

            // The intro reads no input and updates no bolts, organisms or collisions; only the
            // fighter, the HUD and the emitters advance.
            Game1.GameGlobal.GameRenderer.polygonRenderer.RemoveAllPrimitiveBatches();
            EmitterManager.Update();
            EmitterManager.SendToRenderer(Game1.GameGlobal.GameRenderer.polygonRenderer);
        }

        void Update_Outro()
        {
            // Controls are locked in Outro, but we should still update the fighter because it allows the camera to quickly get into position.
            FighterVessel.Update();
            UpdateFighterHUD();
            energyBoltManager.UpdateEnergyBoltPositions();
            blockWorld.UpdateOrganisms();

            Game1.GameGlobal.GameRenderer.polygonRenderer.RemoveAllPrimitiveBatches();
            EmitterManager.Update();
            EmitterManager.SendToRenderer(Game1.GameGlobal.GameRenderer.polygonRenderer);

            // Increase the screen fade.
            float screen_black = Game1.GameGlobal.GameState.GetOutroTransitionAmount();
            
            // Text transition.
            float t = Game1.GameGlobal.GameState.GetTimeSinceGameOverOrLevelComplete();
            
            // Clears the latch during the first second of each outro, so a latch set in an earlier
            // outro doesn't block this one.
            if (t < 1.0f)
            {
                hack_one_time_Save = false;
            }

            // The fade to black follows the game state's outro transition amount, which is also
            // passed on as the text alpha.
            Game1.GameGlobal.GameRenderer.SetScreenFade(Color.Black, screen_black);

            // Just in case you die with the rumble on.
            JoypadRumbeHack.AllRumbleOff();

            // Depending on the outcome:
            switch (Game1.GameGlobal.GameState.gameLevelState)
            {
                case GameLevelFlowState.OutroDied:
                    Update_Outro_HaveDied(screen_black, t);
                    break;

                case GameLevelFlowState.OutroLevelComplete:
                    Update_Outro_HaveCompleteLevel(screen_black, t);
                    break;

                case GameLevelFlowState.OutroLevelComplete_GameComplete:
                    Update_Outro_HaveFinishedGame(screen_black, t);
                    break;


            }

        }

        void Update_Outro_HaveDied(float transition_Percent, float time_Secs)
        {
            Game1.GameGlobal.GameRenderer.SetState_DrawGameOverTextThisFrame(GUITextColour.NotSelected(), transition_Percent);

            // After 5 seconds, the latch makes the return to the title screen happen on one frame
            // only.
            if (time_Secs > 5.0f)
            {
                if (hack_one_time_Save == false)
                {
                    hack_one_time_Save = true;
                    Hack_GoBackToTitleScreen();
                }
            }
        }

        void Update_Outro_HaveCompleteLevel(float transition_Percent, float time_Secs)
        {
            // The bonus values are read from game state rather than computed here.
            int time_bonus=Game1.GameGlobal.GameState.g_time_bonus;
            int energy_bonus = Game1.GameGlobal.GameState.g_energy_bonus;
            int baddie_bonus=Game1.GameGlobal.GameState.g_baddie_bonus;
            int goodie_penalty=Game1.GameGlobal.GameState.g_goodie_penalty;
            int total_score = Game1.GameGlobal.GameState.g_total_score;
            int level_number = Game1.GameGlobal.GameState.g_level_number;

            int global_high_score = Game1.GameGlobal.GameState.scoreBoard.GetOverallTopScore(level_number);

            // For the first 2 seconds the text follows the outro transition. After that its alpha
            // is 3 minus the time: 1.0 at 2 s, 0.5 at 2.5 s and 0 at 3 s.
            if (time_Secs > 2.0f)
            {
                Game1.GameGlobal.GameRenderer.SetState_DrawLevelCompleteTextThisFrame(GUITextColour.NotSelected(),
                                 3.0f - time_Secs, level_number, time_bonus, energy_bonus, baddie_bonus, goodie_penalty, total_score, global_high_score);
            }
            else
            {
                Game1.GameGlobal.GameRenderer.SetState_DrawLevelCompleteTextThisFrame(GUITextColour.NotSelected(),
                                transition_Percent, level_number, time_bonus, energy_bonus,
                                baddie_bonus, goodie_penalty, total_score, global_high_score);
            }

            // After 3 seconds, progress is saved and LevelWeWillPlay is started through the global
            // restart.
            if (time_Secs > 3.0f)
            {
                Game1.GameGlobal.GameState.SaveGameToDisk();
                Game1.GameGlobal.AIGame1_ResetAndRestartLevel(Game1.GameGlobal.GameState.LevelWeWillPlay);
            }
        }

        void Update_Outro_HaveFinishedGame(float transition_Percent, float time_Secs)
        {
            // The congratulations text uses the selected colour, unlike the other outros.
            Game1.GameGlobal.GameRenderer.SetState_DrawCongratulationsTextThisFrame(GUITextColour.Selected(), transition_Percent);

            if (time_Secs > 5.0f)
            {
                if (hack_one_time_Save == false)
                {
                    hack_one_time_Save = true;
                    // Progress is saved to disk before the return to the title screen.
                    Game1.GameGlobal.GameState.SaveGameToDisk();
                    Hack_GoBackToTitleScreen();
                }
            }
        }

        /// <summary>
        /// Score is the energy bonus plus the time bonus plus 300 per baddie destroyed, minus 100
        /// per goodie destroyed, floored at 0. Example: energy 75 gives 7500, 30 seconds gives (90
        /// - 30) * 1000 = 60000, 5 baddies give 1500 and 20 goodies cost 2000, for a total of
        /// 67000. Taking 90 seconds or more gives no time bonus. The overload below repeats these
        /// formulas, so the two must be kept in step.
        /// </summary>
        public int CalculateScore()
        {
            float MAX_ENERGY_LEVEL = 100;
            float energy_level = FighterVessel.GetEnergyLevel();
            float timetaken = Game1.GameGlobal.GameState.GetTimeSinceLevelStart(); // ->  max 90 seconds. up to 1000 a second.
            
            int energy_bonus = (int)((energy_level / MAX_ENERGY_LEVEL) * 10000.0f);
            int time_bonus = (int)(Math.Max(90.0f - timetaken, 0.0f) * 1000.0f);
            int baddie_bonus = (int)(this.baddieBlocksDestroyed * 300.0f);
            int goodie_penalty = (int)(this.goodieBlocksDestroyed * 100.0f);
            int total = energy_bonus + time_bonus + baddie_bonus - goodie_penalty;
            if (total < 0)
            {
                total = 0;
            }
            return total;
        }

        /// <summary>
        /// Uses the same formulas as the overload above but also returns each part separately.
        /// </summary>
        public void CalculateScore(out int time_bonus, out int energy_bonus, out int baddie_bonus, out int goodie_penalty, out int total_score)
        {
            float MAX_ENERGY_LEVEL = 100;
            float energy_level = FighterVessel.GetEnergyLevel();
            float timetaken = Game1.GameGlobal.GameState.GetTimeSinceLevelStart(); // ->  max 90 seconds. up to 1000 a second.

            energy_bonus = (int)((energy_level / MAX_ENERGY_LEVEL) * 10000.0f);
            time_bonus = (int)(Math.Max(90.0f - timetaken, 0.0f) * 1000.0f);
            baddie_bonus = (int)(this.baddieBlocksDestroyed * 300.0f);
            goodie_penalty = (int)(this.goodieBlocksDestroyed * 100.0f);
            int total = energy_bonus + time_bonus + baddie_bonus - goodie_penalty;
            if (total < 0)
            {
                total = 0;
            }
            total_score = total;
        }

        /// <summary>
        /// The intro state holds while FramesPlayedThisGo is below the intro duration. PlayingLevel
        /// is set only on the frame the two are equal, so outro states set later by
        /// SendMessage_LevelOver are left alone.
        /// </summary>
        void CheckGameLevelState()
        {
            // What state should we be in now?
            if (Game1.GameGlobal.GameState.FramesPlayedThisGo < Game1.GameGlobal.GameState.GetIntroDuration())
            {
                Game1.GameGlobal.GameState.gameLevelState = GameLevelFlowState.Intro;
                return;
            }

            if (Game1.GameGlobal.GameState.FramesPlayedThisGo == Game1.GameGlobal.GameState.GetIntroDuration())
            {
                Game1.GameGlobal.GameState.gameLevelState = GameLevelFlowState.PlayingLevel;
            }
        }

        public static void SendMessage()
        {

        }

        public static void SendMessage_FireEnergyBolt(Axes3DStruct positionAndDirection, EnergyBoltSide sideFiredFrom)
        {
            // Goes through the static instance, so a GameWorld must have been constructed first.
            gameWorldInstance.energyBoltManager.FireEnergyBolt(positionAndDirection, sideFiredFrom);
            AudioManager.PlayLaser();
        }

        public static void SendMessage_FireEnergyBolt(ref Vector3 pos, ref Vector3 dir, EnergyBoltSide sideFiredFrom)
        {
            gameWorldInstance.energyBoltManager.FireEnergyBolt(ref pos, ref dir);
            AudioManager.PlayLaser();
        }

        public static void SendMessage_EnergyBoltHasHit_GoodieOrganism(Vector3 position, bool hasBeenDestroyed)
        {
            // Adds the per-kill points from GameplaySettings to the old score total.
            Game1.GameGlobal.GameState.ScoreOLD_WAY_OF_SCORING += GameplaySettings.PointsPerGoodieKill;
        }
        
        public static void SendMessage_EnergyBoltHasHit_BaddieOrganism(Vector3 position, bool hasBeenDestroyed)
        {
            Game1.GameGlobal.GameState.ScoreOLD_WAY_OF_SCORING += GameplaySettings.PointsPerBaddieKill;
        }

        public static void SendMessage_OrganismDestroyed(Vector3 hitPosition, Vector3 directionOfHit, bool baddieBlock)
        {
            // Explosion emitters come from a dispenser and are reset before reuse.
            BlockExplosionEmitter blockExplosionEmitter = BlockExplosionEmitter.GetItemFromDispenser();
            blockExplosionEmitter.ResetAndInitialise(hitPosition, directionOfHit, baddieBlock);
            EmitterManager.AddEmitter(blockExplosionEmitter);
            AudioManager.PlayLevelOrganismExplosionSound();
            if (baddieBlock)
            {
                AudioManager.PlayHUDOrganismDestroyedSound();
            }

            // The effects always play, but the destroyed counters change only during play, so
            // destruction in the intro or outro doesn't affect the score.
            if (Game1.GameGlobal.GameState.gameLevelState == GameLevelFlowState.PlayingLevel)
            {
                if (baddieBlock)
                {
                    Game1.GameGlobal.World.baddieBlocksDestroyed++;
                }
                else
                {
                    Game1.GameGlobal.World.goodieBlocksDestroyed++;
                }
            }
        }

        public static void SendMessage_SetCameraPosition(Matrix mat, float offsetZ)
        {
            // mat sets the camera's position and direction; offsetZ is applied afterwards as an
            // offset on Z.
            gameWorldInstance.GameCamera.SetPositionAndDirection(ref mat);
            gameWorldInstance.GameCamera.SetOffsetPosition(0.0f, 0.0f, offsetZ);
        }

        public static void SendMessage_FighterCollidedWithOrganism(bool struckGoodie)
        {
            // Reaches the fighter through Game1.GameGlobal.World rather than the static instance.
            Game1.GameGlobal.World.FighterVessel.SendMessage_HasBeenHit(struckGoodie);
            Game1.GameGlobal.GameRenderer.HudPieRenderer.ActivateJudder();
            AudioManager.PlayLevelCollisionThudSound();
            JoypadRumbeHack.PlayEffect1();
        }

        public static void SendMessage_LevelOver(LevelOverReason reason)
        {
            // Rumble is stopped so that it doesn't carry on into the outro.
            JoypadRumbeHack.AllRumbleOff();
            if (reason == LevelOverReason.DiedDuringLevel)
            {
                Game1.GameGlobal.GameState.SaveGame(SaveGameLevelProgress.Died);
                Game1.GameGlobal.GameState.gameLevelState = GameLevelFlowState.OutroDied;
            } 
            else if (reason == LevelOverReason.CompletedLevel)
            {
                bool levelWasNew = false;
                // SaveGame's out flag selects the outro: false gives OutroLevelComplete and true
                // gives the game-complete outro.
                Game1.GameGlobal.GameState.SaveGame(SaveGameLevelProgress.LevelComplete_MoveToNextLevel, out levelWasNew);
                if (levelWasNew == false)
                {
                    Game1.GameGlobal.GameState.gameLevelState = GameLevelFlowState.OutroLevelComplete;
                }
                else
                {
                    Game1.GameGlobal.GameState.gameLevelState = GameLevelFlowState.OutroLevelComplete_GameComplete;
                }
            }

            // Tell just this fighter ship to play the outro animation.
            Game1.GameGlobal.World.FighterVessel.SendMessage_NowPlayingOutro();
            // Persistent gameplay sounds stop as soon as the level ends, whatever the reason.
            AudioManager.StopAllPersistentGameplaySounds();
        }

        public static void SendMessage_FighterDestroyed()
        {

        }

        public static void SendMessage_Pause()
        {
            Game1.GameGlobal.GameState.PauseLevel();
        }

        #region GET FUNCTIONS
        public Vector3 GetFighterPosition()
        {
            return FighterVessel.GetPosition();
        }

        public Vector3 GetSunPosition()
        {
            return Sun.axes.GetPosition();
        }
        #endregion

        public static void SendMessage_OrganismBeingBorn(Vector3 motherPos, Vector3 childsNewHome, int stepsInTransitBetween, float speed)
        {
            // A new-organism effect is taken from a dispenser, initialised with the transit from
            // mother to new home, and registered with the emitter manager.
            NewOrganismEffect newOrganismEffect = NewOrganismEffect.GetItemFromDispenser();
            newOrganismEffect.Initialise(motherPos, childsNewHome, stepsInTransitBetween, speed);
            EmitterManager.AddEmitter(newOrganismEffect);
        }

        // Turn off the music and put us back into the title screen without going through transitions.
        private void Hack_GoBackToTitleScreen()
        {
            // Incase we died...
            JoypadRumbeHack.AllRumbleOff();

            ScreenManager.HACK_OptionsScreen_CameFromPlayLevelWindow = false;
            // Level music and sounds stop before the switch to the title screen.
            AudioManager.StopLevelMusicAndLevelSounds();
            ScreenManager.RequestScreenChange(ScreenNames.TitleScreen);
        }


    }
}
