/*
 * Checks the Platform service and InAppPurchases on an application launched with an Android
 * Context, and checks that exiting tears the services down. StoreApplication registers the store
 * before the base InitializeGame runs. StartedIntent records the intent the activity started,
 * which is how the browser call is observed.
 */
using System;
using System.IO;
using System.Threading;
using Android.Content;
using Tests.Framework;
using WaveEngine.Common.Media;
using WaveEngine.Framework.Services;
using Xunit;

namespace Tests.Services
{
    public class PlatformTests
    {
        private StoreApplication application = new StoreApplication();

        public PlatformTests()
        {
            // The constructor runs once per test, so each test launches a fresh application whose
            // files go under the temp folder.
            this.application.Launch(new Context("com.tests.platform", Path.GetTempPath()));
        }

        [Fact]
        public void PlatformReportsTheGuideAndOpensTheBrowserWhileTheStoreSellsNothing()
        {
            Platform platform = WaveServices.Platform;
            InAppPurchases store = WaveServices.GetService<InAppPurchases>();
            int answers = 0;
            store.ItemRequestCompleted += (s, e) => answers++;
            store.ItemPurchaseCompleted += (s, e) => answers++;

            platform.ShowWebBrowser(new Uri("http://example.org/"));
            platform.ShowMarketplace("com.tests.platform");
            // No callback is passed. The input is ended in the asserts, where it yields an empty
            // string.
            IAsyncResult keyboard = platform.BeginShowKeyboardInput("Name", "Your name", "Santa", null, null);
            store.RequestItemsData();
            store.PurchaseItem("coins");
            // The short sleep gives any asynchronous store answer time to arrive. None does, so
            // answers stays 0.
            Thread.Sleep(5);

            Assert.Equal((Intent.ActionView, "http://example.org/"), (this.application.StartedIntent.Action, this.application.StartedIntent.Data.ToString()));
            // ShowMessageBox returns false and the app is not in trial mode.
            Assert.Equal((string.Empty, false, false), (platform.EndShowKeyboardInput(keyboard), platform.ShowMessageBox("Title", "Text"), platform.IsTrialMode));
            Assert.Equal((false, null, 0), (store.CanPurchase, store.PurchasableIDs, answers));
            Assert.Throws<ArgumentNullException>(() => platform.ShowWebBrowser(null));
            // An empty package name is rejected with ArgumentNullException, like a null Uri.
            Assert.Throws<ArgumentNullException>(() => platform.ShowMarketplace(string.Empty));
        }

        [Fact]
        public void ExitDisposesTheServicesAndEndsTheActivity()
        {
            // Taken before Exit, so the same player can be called after it has been disposed.
            MusicPlayer music = WaveServices.MusicPlayer;

            WaveServices.Platform.Exit();

            // Exit ends the game and the activity and clears Platform. The music player captured
            // above then throws ObjectDisposedException.
            Assert.True(this.application.Game.HasExited && this.application.IsFinishing);
            Assert.Null(WaveServices.Platform);
            Assert.Throws<ObjectDisposedException>(() => music.Play(new MusicInfo("song.mp3")));
        }

        /// <summary>A game's activity that sells items: it registers the store before the engine's services start.</summary>
        private class StoreApplication : EngineApplication
        {
            protected override void InitializeGame()
            {
                // The store is registered before base.InitializeGame, so it is already in place
                // when the engine's services start.
                WaveServices.RegisterService(new InAppPurchases(this.Adapter, false));
                base.InitializeGame();
            }
        }
    }
}
