/*
 * Holds the tunable gameplay values for a level: spawn limits and rates, damage, points, organism
 * behaviour, the seed and the sun colours. The constructor lays down defaults and then a second
 * set of in-code values. SetFromLevelKeyFrames restarts from that second set and overwrites most
 * fields from the current level's key frames, sampled at the play-time frame counter.
 * UpdateFromLevelSettingCurves repeats that on each update, and SetByLevelNumberSettings instead
 * derives values from a level number.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameScreensAndMenus.World
{
    public class GameplayTweakables
    {
        public int MaximumNumberOfGoodieBlocksToBeSpawned;
        public int MaximumNumberOfBaddieBlocksToBeSpawned;
        public int MaximumNumberOfGoodieBlocksOnScreen;
        public int MaximumNumberOfBaddieBlocksOnScreen;
        public int StartingNumberOfBaddieBlocks;
        public int StartingNumberOfGoodieBlocks;
        public Vector3 SunPosition;
        public int Seed;
        public float BaddieSpawnRate;
        public float MinimumBaddieSpawnRate;
        public float GoodieSpawnRate;
        public float BlasterDamageToGoodieBlocks;
        public float BlasterDamageToBaddieBlocks;
        public float MaximumDistanceCanTravel;
        public float SpawnHowFarInfrontOfShip;
        public float CollisionDamageToYouGoodie;
        public float CollisionDamageToYouBaddie;
        public int PointsPerBaddieKill;
        public int PointsPerGoodieKill;
        public float SunEnergyMultiplier;
        public float AggressionLevelAddition;
        public float BoldnessAddition;
        public Color SunRays;
        public Color SunOrb;

    
        public GameplayTweakables()
        {
            // DefaultSettings runs first, then the second set overwrites every field it sets
            // except SunPosition, which keeps (0.5, 0.5, 0.5).
            DefaultSettings();
            SetGameplayTweakablesDefault_OKSettings();
        }

        void DefaultSettings()
        {
            MaximumNumberOfGoodieBlocksToBeSpawned = 10; 
            MaximumNumberOfBaddieBlocksToBeSpawned = 15;
            MaximumNumberOfGoodieBlocksOnScreen = 1000;
            MaximumNumberOfBaddieBlocksOnScreen = 1000;
            StartingNumberOfBaddieBlocks = 10;
            StartingNumberOfGoodieBlocks = 30;

            SunPosition = new Vector3(0.5f, 0.5f, 0.5f);
            Seed = 123;
            BaddieSpawnRate = 0.1f;
            MinimumBaddieSpawnRate = BaddieSpawnRate;
            GoodieSpawnRate = 0.1f;
            BlasterDamageToGoodieBlocks = 100;
            BlasterDamageToBaddieBlocks = 100;
            MaximumDistanceCanTravel = 14.00f;
            SpawnHowFarInfrontOfShip = 20.0f;
            CollisionDamageToYouGoodie = 5;
            CollisionDamageToYouBaddie = 5;

            PointsPerBaddieKill = 1000;
            PointsPerGoodieKill = -10;

            SunEnergyMultiplier = 1.0f;
            AggressionLevelAddition = 0;
            BoldnessAddition = 0;

            SunRays = new Color(new Vector4(0.4f, 0.3f, 1.0f, 0.2f));
            SunOrb = new Color();
        }

        public void SetGameplayTweakablesDefault_OKSettings()
        {
            Seed = 12345;
            MaximumNumberOfGoodieBlocksToBeSpawned = 100; 
            MaximumNumberOfBaddieBlocksToBeSpawned = 0;

            MaximumNumberOfGoodieBlocksOnScreen = 3000;
            MaximumNumberOfBaddieBlocksOnScreen = 3000;

            StartingNumberOfGoodieBlocks = 500;
            StartingNumberOfBaddieBlocks = 4;

            // Rates are expressed in units of 1/60, about 0.0167 here.
            GoodieSpawnRate = 1.0f / 60.0f;
            BaddieSpawnRate = 1.0f / 60.0f;
            MinimumBaddieSpawnRate = BaddieSpawnRate;

            MaximumDistanceCanTravel = 14.00f;
            SpawnHowFarInfrontOfShip = 20.0f;
            BlasterDamageToGoodieBlocks = 300;
            BlasterDamageToBaddieBlocks = 300;

            CollisionDamageToYouGoodie = 10;
            CollisionDamageToYouBaddie = 10;

            PointsPerBaddieKill = 1000;
            PointsPerGoodieKill = -10;

            SunEnergyMultiplier = 1.0f;
            AggressionLevelAddition = 0.5f;
            BoldnessAddition = 0.5f;

            SunRays = new Color(new Vector4(0.4f, 0.3f, 1.0f, 0.2f));
            SunOrb = new Color();
        }

        public void SetFromLevelKeyFrames()
        {
            // Resetting first means a missing level leaves the in-code values. Fields not read
            // from key frames (damage, points, SunPosition) always keep them.
            SetGameplayTweakablesDefault_OKSettings();
            // Key frames are sampled at FramesCounter, which only advances during play.
            float time_in_frames = Game1.GameGlobal.GameState.FramesCounter;
            LevelManagerAndORMReader.OrganonLevel currentLevel = Game1.GameGlobal.World.blockWorld.GetCurrentlySelectedLevel();
            if (currentLevel == null)
            {
                return;
            }
            Seed = currentLevel.randSeed;
            // The starting baddie count is the length of the level's baddie block array.
            StartingNumberOfBaddieBlocks = currentLevel.baddiesBlocks.Length;
            SunRays = currentLevel.keyFrames.GetSunraysColour(time_in_frames);
            SunOrb = currentLevel.keyFrames.GetSunOrbColour(time_in_frames);
            MaximumNumberOfGoodieBlocksToBeSpawned = currentLevel.gdMaximumNumberOfGoodiesSpawned;
            MaximumNumberOfBaddieBlocksToBeSpawned = currentLevel.gdMaximumNumberOfBaddiesSpawned;
            MaximumNumberOfGoodieBlocksOnScreen = currentLevel.keyFrames.GetMaximumNumberOfGoodiesOnScreen(time_in_frames);
            MaximumNumberOfBaddieBlocksOnScreen = currentLevel.keyFrames.GetMaximumNumberOfBaddiesOnScreen(time_in_frames);
            // Key-frame spawn rates are scaled by 1/60, so a key-frame value of 2 gives about
            // 0.0333.
            GoodieSpawnRate = (1.0f / 60.0f) * currentLevel.keyFrames.GetMaximumSpawnRateGoodies(time_in_frames);
            BaddieSpawnRate = (1.0f / 60.0f) * currentLevel.keyFrames.GetMaximumSpawnRateBaddies(time_in_frames);
            MinimumBaddieSpawnRate = (1.0f / 60.0f) * currentLevel.keyFrames.GetMinimumSpawnRateBaddies(time_in_frames);
            MaximumDistanceCanTravel = currentLevel.keyFrames.GetMaximumDistanceCanTravel(time_in_frames);
            SpawnHowFarInfrontOfShip = currentLevel.keyFrames.GetAttackJumpHowManyBlocksInFront(time_in_frames);
            SunEnergyMultiplier = currentLevel.keyFrames.GetSunEnergyMultiplier(time_in_frames);
            AggressionLevelAddition = currentLevel.keyFrames.GetOrganismAggression(time_in_frames);
            BoldnessAddition = currentLevel.keyFrames.GetOrganismBoldness(time_in_frames);
        }

        public void SetByLevelNumberSettings(int level)
        {
            // The level is clamped to the range 1 to 20.
            if (level <= 0)
            {
                level = 1;
            }
            if (level > 20)
            {
                level = 20;
            }

            SetGameplayTweakablesDefault_OKSettings();
            // Level 1 has no baddie spawning, only the 4 starting baddies.
            if (level == 1)
            {
                BaddieSpawnRate = 0.0f;
                MaximumNumberOfBaddieBlocksToBeSpawned = 0;
                StartingNumberOfBaddieBlocks = 4;
            }
            
            // Example for level 10: seed 12345 + 9 = 12354, starting baddies 4 + 20 = 24, spawn
            // rate (1/60) * Lerp(0.5, 3, 0.5) = 1.75/60, about 0.029, and a spawn cap of 0 + 25 =
            // 25. At level 20 the rate reaches 3/60 and the cap reaches 50.
            if (level > 1)
            {
                Seed = Seed + (level - 1);
                StartingNumberOfBaddieBlocks = StartingNumberOfBaddieBlocks + (level * 2);

                float speedup = 3.0f;
                BaddieSpawnRate = (1.0f / 60.0f) * MathHelper.Lerp(0.5f, speedup, level / 20.0f);

                MaximumNumberOfBaddieBlocksToBeSpawned = MaximumNumberOfBaddieBlocksToBeSpawned +
                    (int)(MathHelper.Lerp(0, 50, level / 20.0f));
            }
        }

        public void UpdateFromLevelSettingCurves()
        {
            // GameWorld.Update calls this every frame, even while paused, so each call rebuilds
            // the settings from the key frames.
            SetFromLevelKeyFrames();
        }
    }
}
