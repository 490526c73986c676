/*
 * Keeps twenty level scores in a line-per-score text form, and manages picking an XNA storage
 * device and reading or writing one save file through caller-supplied binary reader and writer
 * functions. Device selection is asynchronous: GetStorageDevice opens the Guide selector, the
 * caller polls haveFinishedWithStorageDeviceSelectorPanel until it returns true, then calls
 * GotStorageDeviceSelectorPanel_Part2 to collect the device. SaveFile and LoadFile each open the
 * container, work on the file named after the game, and on a normal return dispose the container.
 */
using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DashboardAndStorage
{
    internal class GameSaveItem
    {
        private int[] levelScores;

        public GameSaveItem() //Default start up (only done once)
        {
            levelScores = new int[20];

            for (int i = 0; i < levelScores.Length; i++)
            {
                levelScores[i] = 0;
            }

        }

        /// <summary>
        /// Writes one score per line, twenty lines in all, in the order LoadDataUsingReader reads
        /// them back.
        /// </summary>
        internal void SaveDataUsingWrite(System.IO.StreamWriter streamWriter)
        {
            if (streamWriter == null) { return; }

            for (int i = 0; i < levelScores.Length; i++)
            {
                streamWriter.WriteLine(levelScores[i]);
            }
        }

        internal void LoadDataUsingReader(System.IO.StreamReader streamReader)
        {
            if (streamReader == null) { return; }

            for (int i = 0; i < levelScores.Length; i++)
            {
                // A line that is not a whole number makes Convert.ToInt32 throw, leaving the
                // scores before it already replaced.
                String ScoreString = streamReader.ReadLine();

                // ReadLine returns null at end of file, and Convert.ToInt32 turns null into 0, so a
                // short file gives 0 for each missing line.
                levelScores[i] = Convert.ToInt32(ScoreString);
            }
        }
    }



    public class SaveGamesManager
    {
        public delegate void SaverFunction(System.IO.BinaryWriter writer);
        public delegate void LoaderFunction(System.IO.BinaryReader reader);

        /// <summary>
        /// Handle from BeginShowStorageDeviceSelector; it is not cleared after use, so later polls
        /// keep reporting the same finished request.
        /// </summary>
        IAsyncResult guideState = null;
        StorageContainer storageContainer = null;
        bool canSaveOrLoad = false;

        public bool AbleToSaveAndLoad { get { return canSaveOrLoad; } }

        GameSaveItem gameSaveShouldBePassedIn = new GameSaveItem();

        bool isCheckingForStorageDevice = false;
        bool wasAbleToOpenDeviceSelector = false;

        readonly string gamesFolderName;
        readonly string gamesSaveDataName;

        StorageDevice storageDevice = null;

        bool haveLoadedDataFromCurrentDeviceAtleastOnce = false;

        public SaveGamesManager(string gameName)
        {
            gamesFolderName = gameName;
            gamesSaveDataName = gameName + ".sav";

            haveLoadedDataFromCurrentDeviceAtleastOnce = false;
        }

        /// <summary>
        /// Returns true only when it starts a new selector request; it returns false if a connected
        /// device is already held, or if the Guide is already showing, which also marks saving as
        /// unavailable.
        /// </summary>
        public bool GetStorageDevice()
        {
            if (HaveGotValidStorageDevice()) { return false; }

            isCheckingForStorageDevice = true;

            if(Guide.IsVisible) { WeAreNotAbleToSave(); return false; }

            wasAbleToOpenDeviceSelector = true;
            // The callback does nothing; the result is collected later by polling guideState.
            guideState = Guide.BeginShowStorageDeviceSelector(GotStorageDeviceSelectorPanel_Part1DoNothing, this);
                
            return true;
        }
        public bool haveFinishedWithStorageDeviceSelectorPanel()
        {
            if (guideState == null) { return false; }

            isCheckingForStorageDevice = !guideState.IsCompleted;

            // If th operation has completed, make a note of it.
            return guideState.IsCompleted;
        }

        public bool HaveGotValidStorageDevice()
        {
            if (storageDevice == null) { return false; }
            return storageDevice.IsConnected;
        }

        public bool IsGuidePanelUp()
        {
            return Guide.IsVisible;
        }

        void WeAreNotAbleToSave()
        {
            canSaveOrLoad = false;
        }

        void WeCanSaveGames()
        {
            canSaveOrLoad = true;
        }

        private void GotStorageDeviceSelectorPanel_Part1DoNothing(IAsyncResult obj)
        {
        }
        /// <summary>
        /// Call once the panel has finished; it stores the chosen device and sets AbleToSaveAndLoad
        /// only when a connected device comes back.
        /// </summary>
        public void GotStorageDeviceSelectorPanel_Part2()
        {
            IAsyncResult guideState = this.guideState;
            if (guideState == null) { WeAreNotAbleToSave(); return; }


            storageDevice = Guide.EndShowStorageDeviceSelector(guideState);

            if (storageDevice == null) { WeAreNotAbleToSave(); return; }
            if (storageDevice.IsConnected == false) { WeAreNotAbleToSave(); return; }

            // Now!! We know we can try to open files.!!!!

            WeCanSaveGames();
        }

        /// <summary>
        /// Opens the container named after the game and keeps it in storageContainer, so the caller
        /// must pair this with DisposeOfContainer; for a game name Foo the file is Foo.sav inside
        /// container Foo.
        /// </summary>
        string GetContainer()
        {
            if (storageDevice == null) { return null; }

            storageContainer = storageDevice.OpenContainer(gamesFolderName);

            string filename = Path.Combine(storageContainer.Path, gamesSaveDataName);
            return filename;
        }

        /// <summary>
        /// Clearing the field makes repeat calls harmless, which LoadFile relies on when both its
        /// finally block and its last line call this.
        /// </summary>
        void DisposeOfContainer()
        {
            if (storageContainer == null) { return; }

            storageContainer.Dispose();
            storageContainer = null;
        }

        public void SaveFile(SaverFunction saverFunc)
        {
            // Checks only that the device is connected, not AbleToSaveAndLoad.
            if (HaveGotValidStorageDevice() == false) {  return; }

            string filename = GetContainer();
            if (filename == null)
            {
                DisposeOfContainer();
                return;
            }

            FileStream fileStream = null;


            if (File.Exists(filename) == false)
            {
                fileStream = File.Create(filename);
            }
            else
            {
                // Truncate empties the file, so no old trailing bytes remain after shorter data.
                fileStream = File.Open(filename, FileMode.Truncate);
            }

            if(fileStream!=null)
            {
                BinaryWriter writer = new BinaryWriter(fileStream);
                // Closing the writer also closes the file stream under it.
                if (saverFunc != null) { saverFunc(writer); }
                writer.Close();
            }

            DisposeOfContainer();
        }


        public void LoadFile(LoaderFunction loaderFunc)
        {
            if (HaveGotValidStorageDevice() == false) {  return; }

            string filename = GetContainer();
            if (filename == null)
            {
                DisposeOfContainer();
                return;
            }

            FileStream fileStream = null;


            // A missing file leaves the loader uncalled and the loaded flag unchanged.
            if (File.Exists(filename))
            {
                fileStream = File.OpenRead(filename);

                if(fileStream!=null)
                {
                    BinaryReader reader = new BinaryReader(fileStream);

                    // The finally block closes the file and the container even if the loader
                    // throws; in that case the exception leaves the method before the loaded flag
                    // is set.
                    try { if (loaderFunc != null) { loaderFunc(reader); } }
                    finally { reader.Close(); DisposeOfContainer(); }
                    haveLoadedDataFromCurrentDeviceAtleastOnce = true;
                }
            }

            DisposeOfContainer();
        }

    }
}
