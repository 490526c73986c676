/*
 * Loads sets of levels either from a file on disk or through the content pipeline, keeps them in a
 * list, and writes them back. PSReader lets the pipeline build a LevelManager by calling
 * LoadLevelFromMegaFileContentReader, which reads a level count and then passes the same reader to
 * each new OrganonLevel in turn. Each OrganonLevel reads its global data, its two block arrays and
 * its keyframes, in that order, from one shared sequential stream, so every step must consume
 * exactly its own bytes. Saving mirrors loading and ends in OrganonLevelKeyframes.SaveLevel.
 */
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;
using System.IO;

namespace LevelManagerAndORMReader
{
    //required by use of custom LevelManager.cs, else game crashes out as soon as Level Manager compile on content build.
    public class PSReader : ContentTypeReader<LevelManager>
    {
        /// <summary>
        /// existingInstance is not reused; every read produces a fresh LevelManager holding all
        /// levels in the asset.
        /// </summary>
        protected override LevelManager Read(ContentReader input, LevelManager existingInstance)
        {
            LevelManager lm = new LevelManager();
            lm.LoadLevelFromMegaFileContentReader(input);
            return lm;
        }
    }

    public class LevelManager
    {
        public List<OrganonLevel> levelsList;

        public LevelManager()
        {
            levelsList = new List<OrganonLevel>();
        }
        /// <summary>
        /// True once at least one level has been added.
        /// </summary>
        public bool LevelsAreLoaded()
        {
            if (levelsList.Count > 0) return true;
            else return false;
        }
        /// <summary>
        /// Null levels are dropped rather than stored, so the list never holds null.
        /// </summary>
        public void AddLevel(OrganonLevel level)
        {
            if (level == null) return;
            else levelsList.Add(level);
        }
        /// <summary>
        /// Loads one level file and names it justName. Returns true whenever it finishes; a missing
        /// file or a file that ends early surfaces as an exception, not as false.
        /// </summary>
        public bool LoadLevelIntoMemory(string pathIncludingName, string justName)
        {
            OrganonLevel newLevel = new OrganonLevel();
            newLevel.name = justName;
            // The file is opened only for reading; if LoadLevel throws, the stream is closed and the
            // level is not added.
            BinaryReader binReader = new BinaryReader(File.Open(pathIncludingName, FileMode.Open, FileAccess.Read, FileShare.Read));
            try { newLevel.LoadLevel(binReader); }
            finally { binReader.Close(); }
            AddLevel(newLevel);
            return true;
        }
        /// <summary>
        /// Reads several levels stored back to back in one file, all from the same reader.
        /// </summary>
        public bool LoadLevelFromMegaFileStream(string pathIncludingName)
        {
            OrganonLevel newLevel;
            BinaryReader binReader = new BinaryReader(File.Open(pathIncludingName, FileMode.Open, FileAccess.Read, FileShare.Read));
            try
            {
                // The level count here is a single byte, so at most 255 levels, unlike the
                // four-byte count read by LoadLevelFromMegaFileContentReader and written by
                // SaveLevelToMegaFileContentWriter.
                int numberOfLevelsInFile = binReader.ReadByte();
                for (int i = 0; i < numberOfLevelsInFile; ++i)
                {
                    newLevel = new OrganonLevel();
                    // Every level from a combined file gets the same name, so only the list index
                    // tells them apart.
                    newLevel.name = "A1";
                    newLevel.LoadLevel(binReader);
                    AddLevel(newLevel);
                }
            }
            finally { binReader.Close(); }
            return true;
        }
        /// <summary>
        /// Reads a four-byte level count, then each level in sequence; if any level throws, the
        /// loop stops with the earlier levels already in the list.
        /// </summary>
        public bool LoadLevelFromMegaFileContentReader(ContentReader conReader)
        {
            {
                OrganonLevel newLevel;
                int numberOfLevelsInFile = conReader.ReadInt32();
                for (int i = 0; i < numberOfLevelsInFile; ++i)
                {
                    newLevel = new OrganonLevel();
                    newLevel.name = "A1";
                    newLevel.LoadLevel(conReader);
                    AddLevel(newLevel);
                }
                return true;
            }
        }

        /// <summary>
        /// Returns null for an empty list or for any index outside 0 to Count - 1 instead of
        /// throwing, so callers must check for null.
        /// </summary>
        public OrganonLevel GetSelectedLevel(int i)
        {
            if (levelsList.Count <= 0) return null;
            if (i < 0) return null;
            if (i >= (levelsList.Count)) return null;
            return levelsList[i];

        }

        public int GetNumberOfLevels()
        {
            return levelsList.Count;
        } 

        /// <summary>
        /// True for the last index and any index past it: with 3 levels, index 2 or 5 gives true
        /// and index 1 gives false. With no levels Count - 1 is -1, so every index from -1 up gives
        /// true.
        /// </summary>
        public bool IsLastLevels(int levelIndex)
        {
            if (levelIndex >= levelsList.Count - 1) return true;
            else return false;
        }

        /// <summary>
        /// Writes a four-byte count followed by each level's SaveLevel output in list order, which
        /// is the layout LoadLevelFromMegaFileContentReader reads.
        /// </summary>
        public bool SaveLevelToMegaFileContentWriter(BinaryWriter conWriter)
        {
            int numberOfLevelsInFile = levelsList.Count;
            conWriter.Write(numberOfLevelsInFile);
            for (int i = 0; i < numberOfLevelsInFile; ++i)
            {
                levelsList[i].SaveLevel(conWriter);
            }
            return true;
        }

    }

    /// <summary>
    /// One level's data: spawn limits and an orientation value from the global section, the goodies
    /// and baddies arrays, and the keyframe curves.
    /// </summary>
    public class OrganonLevel
    {
        public string name;
        /// <summary>
        /// Not taken from the file; LoadLevelOrganismPositions rebuilds it from goodiesBlocks.
        /// </summary>
        public int randSeed;
        public int[] goodiesBlocks;
        public int[] baddiesBlocks;

        //gd = global data
        public int gdMaximumNumberOfGoodiesSpawned;
        public int gdMaximumNumberOfBaddiesSpawned;
        public int gdFlipOrientationInfo;
        public OrganonLevelKeyframes keyFrames;

        public OrganonLevel()
        {
            name = "NotGiven";
            randSeed = 0;
            goodiesBlocks = null;
            baddiesBlocks = null;
            gdMaximumNumberOfGoodiesSpawned = 0;
            gdMaximumNumberOfBaddiesSpawned = 0;
            gdFlipOrientationInfo = 0;
            keyFrames = new OrganonLevelKeyframes();
        }

        void SetWorldState(int frame)
        {
        }
        /// <summary>
        /// The three steps read consecutive sections of the stream, so their order must match both
        /// the file and SaveLevel.
        /// </summary>
        public void LoadLevel(BinaryReader binReader)
        {
            LoadGlobalData(binReader);
            LoadLevelOrganismPositions(binReader);
            LoadLevelKeyframes(binReader);
        }
        public void LoadLevel(ContentReader conReader)
        {
            LoadGlobalData(conReader);
            LoadLevelOrganismPositions(conReader);
            LoadLevelKeyframes(conReader);
        }
        /// <summary>
        /// Reads 13 four-byte fields (52 bytes): version, seed, the three kept values, four
        /// discarded Int32 values and four discarded Single values. The seed from the file is read
        /// but dropped.
        /// </summary>
        void LoadGlobalData(BinaryReader binReader)
        {
            binReader.ReadInt32();//gd_Version = 2 in current file format used by PSEditor
            binReader.ReadInt32();//randSeed

            gdMaximumNumberOfGoodiesSpawned = binReader.ReadInt32();
            gdMaximumNumberOfBaddiesSpawned = binReader.ReadInt32();
            gdFlipOrientationInfo = binReader.ReadInt32();

            binReader.ReadInt32();//performance
            binReader.ReadInt32();//memory
            binReader.ReadInt32();//execution
            binReader.ReadInt32();//gd_rating

            binReader.ReadSingle();//colour r, was not used.
            binReader.ReadSingle();//colour g, was not used.
            binReader.ReadSingle();//colour b, was not used.
            binReader.ReadSingle();//eyeMulitplier, discarded as was not really used.
        }

        /// <summary>
        /// Same layout as the BinaryReader overload; the two must change together.
        /// </summary>
        void LoadGlobalData(ContentReader conReader)
        {
            conReader.ReadInt32();//gd_Version = 2 in current file format used by PSEditor
            conReader.ReadInt32();//randSeed

            gdMaximumNumberOfGoodiesSpawned = conReader.ReadInt32();
            gdMaximumNumberOfBaddiesSpawned = conReader.ReadInt32();
            gdFlipOrientationInfo = conReader.ReadInt32();

            conReader.ReadInt32();//performance
            conReader.ReadInt32();//memory
            conReader.ReadInt32();//execution
            conReader.ReadInt32();//gd_rating

            conReader.ReadSingle();//colour r, was not used.
            conReader.ReadSingle();//colour g, was not used.
            conReader.ReadSingle();//colour b, was not used.
            conReader.ReadSingle();//eyeMulitplier, discarded as was not really used.
        }
        /// <summary>
        /// Each array is preceded by its Int32 length. randSeed is the sum of each goodies value
        /// mod 5: values 7, 12 and 3 give 2 + 2 + 3 = 7. The C# remainder keeps the sign, so a
        /// value of -7 adds -2. A level with no goodies gets seed 0.
        /// </summary>
        void LoadLevelOrganismPositions(BinaryReader binReader)
        {
            randSeed = 0;
            int numOfGoodyies = binReader.ReadInt32();
            goodiesBlocks = new int[numOfGoodyies];
            for (int i = 0; i < numOfGoodyies; ++i)
            {
                goodiesBlocks[i] = binReader.ReadInt32();
                randSeed += goodiesBlocks[i] % 5;
            }
            int numOfBaddies = binReader.ReadInt32();
            baddiesBlocks = new int[numOfBaddies];
            for (int i = 0; i < numOfBaddies; ++i)
            {
                baddiesBlocks[i] = binReader.ReadInt32();
            }
        }

        void LoadLevelOrganismPositions(ContentReader conReader)
        {
            randSeed = 0;
            int numOfGoodyies = conReader.ReadInt32();
            goodiesBlocks = new int[numOfGoodyies];
            for (int i = 0; i < numOfGoodyies; ++i)
            {
                goodiesBlocks[i] = conReader.ReadInt32();
                randSeed += goodiesBlocks[i] % 5;
            }
            int numOfBaddies = conReader.ReadInt32();
            baddiesBlocks = new int[numOfBaddies];
            for (int i = 0; i < numOfBaddies; ++i)
            {
                baddiesBlocks[i] = conReader.ReadInt32();
            }
        }
        void LoadLevelKeyframes(BinaryReader binReader)
        {
            keyFrames.LoadLevel(binReader);
        }

        void LoadLevelKeyframes(ContentReader conReader)
        {
            keyFrames.LoadLevel(conReader);
        }

        /// <summary>
        /// Writes the sections in the order LoadLevel reads them.
        /// </summary>
        public void SaveLevel(BinaryWriter conWriter)
        {
            SaveGlobalData(conWriter);
            SaveLevelOrganismPositions(conWriter);
            SaveLevelKeyframes(conWriter);
        }
        void SaveGlobalData(BinaryWriter conWriter)
        {
            // Writes version 2 and a zero seed into the first two slots; the seed is not stored
            // because loading recomputes it from goodiesBlocks.
            conWriter.Write(2);
            conWriter.Write(0);//randSeed = 0;

            conWriter.Write(gdMaximumNumberOfGoodiesSpawned);
            conWriter.Write(gdMaximumNumberOfBaddiesSpawned);
            conWriter.Write(gdFlipOrientationInfo);

            conWriter.Write(0);//performance
            conWriter.Write(0);//memory
            conWriter.Write(0);//execution
            conWriter.Write(0);//gd_rating
            //colour, mult (not used, colour, and doubt eye would have even worked even when used)
            conWriter.Write(0.0f);//colour r, was not used.
            conWriter.Write(0.0f);//colour g, was not used.
            conWriter.Write(0.0f);//colour b, was not used.
            // Fourth discarded Single, completing the 13 fields that LoadGlobalData reads.
            conWriter.Write(0.0f);
        }
        /// <summary>
        /// goodiesBlocks and baddiesBlocks start out null in the constructor and Length is read on
        /// both, so a load or the caller must set them before saving.
        /// </summary>
        void SaveLevelOrganismPositions(BinaryWriter conWriter)
        {
            int numOfGoodyies = goodiesBlocks.Length;
            conWriter.Write(numOfGoodyies);
            for (int i = 0; i < numOfGoodyies; ++i)
            {
                conWriter.Write(goodiesBlocks[i]);
            }
            int numOfBaddies = baddiesBlocks.Length;
            conWriter.Write(numOfBaddies);
            for (int i = 0; i < numOfBaddies; ++i)
            {
                conWriter.Write(baddiesBlocks[i]);
            }
        }
        void SaveLevelKeyframes(BinaryWriter conWriter)
        {
            keyFrames.SaveLevel(conWriter);
        }
    }
}
