/*
 * Checks GameModel's save and restore rules against the storage file game.model. This includes a
 * capped coin total and a fallback to zeros when the file cannot be read.
 */
using SaveThePrincessProject.Managers;
using WaveEngine.Framework.Services;
using Xunit;

namespace Tests.GameRules
{
    public class GameModelTests
    {
        private GameApplication application = GameApplication.Launch();

        [Fact]
        public void ProgressIsSavedAndRestoredByItsRules()
        {
            GameModel model = GameModel.Instance;
            model.Restore();
            Assert.Equal((0f, 0f, 0, 0), (model.HighestHeight, model.TotalCoins, model.NumberOfTries, model.NumberOfMatchPlayed));

            // A try counts a match; a record resets the tries, which counts another.
            model.NumberOfTries++;
            model.CurrentHeight = 40;
            model.CurrentHeight = 30;
            model.TotalCoins = 12000;
            model.Save();
            model.CurrentHeight = 5;
            Assert.Equal(0, model.CurrentHeight);

            model.Restore();
            // The record of 40 is kept as the highest height and restored as the current height,
            // and 12000 coins come back as 10000.
            Assert.Equal((40f, 40f, 10000f, 0, 2), (model.CurrentHeight, model.HighestHeight, model.TotalCoins, model.NumberOfTries, model.NumberOfMatchPlayed));

            using (var file = WaveServices.Storage.CreateStorageFile("game.model"))
            {
                file.WriteByte(7);
            }

            // A one-byte file cannot be restored, so the model falls back to zeros instead of
            // throwing.
            model.Restore();
            Assert.Equal((0f, 0f), (model.HighestHeight, model.TotalCoins));
            // The file is deleted so later tests start without a saved model.
            WaveServices.Storage.DeleteStorageFile("game.model");
        }
    }
}
