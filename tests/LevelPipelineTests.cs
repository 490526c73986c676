/*
 * Checks the level content pipeline from end to end. The repository's level pack is built with the
 * importer, loaded back through a ContentManager as a LevelManager, and spot-checked on its first
 * two levels. A missing asset must raise ContentLoadException. A hand-made level saved to a temp
 * file must load into memory under a given name with its blocks and curves intact. RepoRoot walks
 * up from the test binaries to the folder holding the solution file, and the last-level test uses
 * it too.
 */
using System;
using System.IO;
using LevelManagerAndORMReader;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Content.Pipeline;
using Xunit;

namespace Tests
{
    public class LevelPipelineTests
    {
        /// <summary>
        /// Walks up through parent folders from the output folder; if none holds Organon.slnx,
        /// GetDirectoryName reaches null and Path.Combine then throws ArgumentNullException.
        /// </summary>
        internal static string RepoRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Organon.slnx"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        [Fact]
        public void LevelsMegaFileGoesThroughTheImporterWriterAndReader()
        {
            string orm = Path.Combine(RepoRoot(), "GameScreensAndMenus", "Content", "LevelsMegaFile.orm");
            ContentBuild.Build(Path.Combine(AppContext.BaseDirectory, "OrganonMulitLevelFileImporter.dll"), orm,
                Path.Combine(AppContext.BaseDirectory, "TestContent", "Levels", "LevelsMegaFile.xnb"));

            // No service provider is passed, and the asset name is the .xnb path built above,
            // relative to TestContent and without its extension.
            LevelManager levels = new ContentManager(null, "TestContent").Load<LevelManager>("Levels\\LevelsMegaFile");

            Assert.True(levels.GetNumberOfLevels() >= 13);
            // Level 0 is the first in the pack; its one baddie below is at index 64 + 64 * 128 +
            // 70 * 16384 = 1155136, x plus 128 per y plus 16384 per z.
            OrganonLevel first = levels.GetSelectedLevel(0);
            // one baddie, at cell (64, 63, 70): file row 127 - 63 = 64
            Assert.Equal(new int[] { 64 + 64 * 128 + 70 * 128 * 128 }, first.baddiesBlocks);
            Assert.Equal(0, first.gdMaximumNumberOfBaddiesSpawned);
            Assert.Equal(10, first.goodiesBlocks.Length);
            Assert.Equal(3000, first.keyFrames.GetMaximumNumberOfBaddiesOnScreen(0));
            // The distance curve is read at position 30 * 60 = 1800 rather than at 0.
            Assert.Equal(14, first.keyFrames.GetMaximumDistanceCanTravel(30 * 60));
            Assert.Equal(0.5f, first.keyFrames.GetOrganismBoldness(0));
            Assert.True(levels.GetSelectedLevel(1).goodiesBlocks.Length >= 10);
        }

        [Fact]
        public void MissingContentThrowsContentLoadException()
        {
            // Nothing was built under that name, so the load must fail with the content exception.
            Assert.Throws<ContentLoadException>(() => new ContentManager(null, "TestContent").Load<LevelManager>("NoSuchLevels"));
        }

        [Fact]
        public void SingleSavedLevelLoadsIntoMemoryAndOutOfRangeGivesNull()
        {
            OrganonLevel level = new OrganonLevel();
            level.goodiesBlocks = new int[] { 7, 12, 3 };
            level.baddiesBlocks = new int[] { 99 };
            level.gdMaximumNumberOfBaddiesSpawned = 5;
            level.keyFrames.OrganismAggression.Keys.Add(new Microsoft.Xna.Framework.CurveKey(120, 0.25f));
            // Each of these curves gets a single key at position 120 with value 1, so the saved
            // level carries a key on every curve; aggression alone gets 0.25.
            foreach (Microsoft.Xna.Framework.Curve curve in new Microsoft.Xna.Framework.Curve[] {
                level.keyFrames.MaximumNumberOfGoodiesOnScreen, level.keyFrames.MaximumNumberOfBaddiesOnScreen,
                level.keyFrames.MaximumSpawnRateGoodies, level.keyFrames.MaximumSpawnRateBaddies, level.keyFrames.MinimumSpawnRateBaddies,
                level.keyFrames.MaximumDistanceCanTravel, level.keyFrames.AttackJumpHowManyBlocksInFront, level.keyFrames.SunEnergyMultiplier,
                level.keyFrames.OrganismBoldness, level.keyFrames.SunOrbColourR, level.keyFrames.SunOrbColourG, level.keyFrames.SunOrbColourB,
                level.keyFrames.SunraysColourR, level.keyFrames.SunraysColourG, level.keyFrames.SunraysColourB })
                curve.Keys.Add(new Microsoft.Xna.Framework.CurveKey(120, 1));
            // A Guid in the name keeps concurrent runs from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), "organon-level-" + Guid.NewGuid() + ".lvl");
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
                level.SaveLevel(writer);

            // A fresh manager holds no levels, so the loaded one lands at index 0.
            LevelManager levels = new LevelManager();
            // the file is read while another reader has it open too
            using (File.OpenRead(path))
                Assert.True(levels.LoadLevelIntoMemory(path, "B2"));
            // Deleted only after the load, once the second reader is closed.
            File.Delete(path);

            OrganonLevel loaded = levels.GetSelectedLevel(0);
            Assert.Equal("B2", loaded.name);
            Assert.Equal(new int[] { 7, 12, 3 }, loaded.goodiesBlocks);
            Assert.Equal(new int[] { 99 }, loaded.baddiesBlocks);
            Assert.Equal(5, loaded.gdMaximumNumberOfBaddiesSpawned);
            // randSeed is not set above, yet the loaded level is expected to carry 7.
            Assert.Equal(7, loaded.randSeed);
            // The only key is at 120, yet the value is expected at position 0 as well.
            Assert.Equal(0.25f, loaded.keyFrames.GetOrganismAggression(0));
            // Only one level is loaded, so indexes past either end give null instead of throwing.
            Assert.Null(levels.GetSelectedLevel(1));
            Assert.Null(levels.GetSelectedLevel(-1));
        }
    }
}
