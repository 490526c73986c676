// Stand-in for Microsoft XNA Framework 3.1: GamerServices (Guide, gamers and their events) and
// Storage, with the members the game calls. Nobody is signed in and the sign-in events never fire on
// their own. The game is unpaid: IsTrialMode answers true unless a test sets SimulateTrialMode to
// false, and ShowMarketplace buys nothing. The storage-device selector completes at once with a
// connected device, whose containers are real folders under
// <LocalApplicationData>/SavedGames/<game>/<container name> (LocalApplicationData follows
// XDG_DATA_HOME).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        static bool simulateTrialMode = true;

        public static bool SimulateTrialMode { get { return simulateTrialMode; } set { simulateTrialMode = value; } }
        public static bool IsTrialMode { get { return simulateTrialMode; } }
        public static bool IsVisible { get { return false; } }

        public static void ShowMarketplace(PlayerIndex player) { }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedResult(state);
            if (callback != null) callback(result);
            return result;
        }

        /// <summary>
        /// The result is not read and each call gives a new connected device; in XNA the device is
        /// the one the player chose, or null when the selector was cancelled.
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result) { return new StorageDevice(); }

        class CompletedResult : IAsyncResult
        {
            object state;
            public CompletedResult(object state) { this.state = state; }
            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    public abstract class Gamer
    {
        static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();
        public string Gamertag { get; protected set; }
        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer() { }
        public GamerPrivileges Privileges { get { return new GamerPrivileges(); } }
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection() : base(new List<SignedInGamer>()) { }
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }
    }
}

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice() { }
        public bool IsConnected { get { return true; } }
        public StorageContainer OpenContainer(string titleName) { return new StorageContainer(titleName); }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string titleName)
        {
            Assembly game = Assembly.GetEntryAssembly();
            Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                "SavedGames", game == null ? "Game" : game.GetName().Name, titleName);
            Directory.CreateDirectory(Path);
        }
        public string Path { get; private set; }
        /// <summary>
        /// Dispose does nothing, since files go straight into the folder; in XNA, disposing the
        /// container is what commits the files written to it.
        /// </summary>
        public void Dispose() { }
    }
}
