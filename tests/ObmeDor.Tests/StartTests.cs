/*
 * Checks where the shared game lands after booting and that the loaded data files hold as many
 * entries as the code indexes into.
 */
using ObmeDor.CMA;
using ObmeDor.Engine;
using Xunit;

namespace ObmeDor.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        private readonly RunningGame running;

        public StartTests(RunningGame running)
        {
            // No BackToMainMenu here, unlike the other game tests.
            this.running = running;
        }

        [Fact]
        public void TheGameStartsThroughTheIntroToTheMainMenuWithSaveData()
        {
            GameEngine game = running.Game;
            Assert.Same(game.screenSystem.GetScreen(CMAScreens.MainQuickMenu), running.Shown("currScreen"));
            Assert.True(game.saveGameContainer.HasSaveGameData());

            // Only the text after the last "== frame" marker is searched, so menu items from
            // earlier frames cannot pass the check.
            string menu = running.BootScreenText.Substring(running.BootScreenText.LastIndexOf("== frame"));
            foreach (string item in new[] { "Play Game", "Store", "Progress: 0%", "Scores", "Awards", "Help & Options", "Unlock Full Game", "Gallery", "Exit Game" })
            {
                Assert.Contains(item, menu);
            }
        }

        [Fact]
        public void TheDataFilesHoldWhatTheCodeIndexes()
        {
            // Item counts of the seven store categories in order, which the store and equipment
            // code index into.
            Assert.Equal(new[] { 5, 3, 5, 4, 3, 5, 3 }, System.Array.ConvertAll(GameData.storeItemManager.category, category => category.items.Length));
            Assert.Equal(5, GameData.mapData.Length);
            Assert.All(GameData.mapData, map => Assert.Contains("[CollisionLayer]", map));
            Assert.Equal(5, GameData.droneTemplateMgr.droneTemplates.Length);
            Assert.Equal(18, GameData.awardInfoList.awards.Length);
        }
    }
}
