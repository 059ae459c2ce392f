/*
 * Tests the high score boards and awards in the paid game. Levels are ended directly by loading a
 * LevelEndScreen with a score, then the Hall or Awards text is read. A new harness on the same
 * StorageFolder stands in for a restart, showing that scores and awards were saved. Other tests
 * check Highscore encoding and ordering, the ten-place boards kept by HighscoreComponent, and the
 * point thresholds of AwardComponent.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarWrapper.Tests
{
    public class ScoresTests
    {
        /// <summary>
        /// The time is up on the given level: the level end screen replaces the screens with the
        /// score, as GameplayScreen's end of level does.
        /// </summary>
        static void EndLevel(GameHarness game, LevelEnviron level, int score)
        {
            // The level is set first, so the score is recorded on that level's board.
            LevelSettings.Set(level);
            LoadingScreen.Load(ScreenManager.screenManager, false, PlayerIndex.One, new LevelEndScreen(score));
            game.TickUntilActive<LevelEndScreen>("level end");
        }

        static void SaveScoreToHall(GameHarness game, string title)
        {
            // A on the level end screen saves the score and opens the Hall.
            game.PressUntil(Buttons.A, () => game.Find<HighScoreScreen>() != null, "Hall after A");
            game.TickUntil(() => game.Screen.Contains(title), title);
        }

        [Fact]
        public void PaidLevelEndSavesTheScoreAndTheHallListsItAgainAfterARestart()
        {
            GameHarness game = new GameHarness(paid: true).StartToMainMenu();
            EndLevel(game, LevelEnviron.Fiji, 7);
            SaveScoreToHall(game, "Hall of Manliness - Fiji");
            // The expected rows use the same short date format as the Hall. Each row has a fixed
            // layout: rank, a padded name, a right-aligned score, the date and a NEW! marker.
            string today = DateTime.Now.ToShortDateString();
            Assert.Contains(" 1. Player1               7  " + today + "  NEW!", game.Screen.Split('\n'));

            game.PressUntil(Buttons.B, () => game.Find<MainMenuScreen>() != null, "main menu");
            EndLevel(game, LevelEnviron.Fiji, 12);
            SaveScoreToHall(game, "Hall of Manliness - Fiji");
            string[] lines = game.Screen.Split('\n');
            // The newer, higher score takes first place with NEW!, and 7 drops to second without
            // the marker.
            Assert.Contains(" 1. Player1              12  " + today + "  NEW!", lines);
            Assert.Contains(" 2. Player1               7  " + today, lines);

            new GameHarness(game.StorageFolder, paid: true).StartToMainMenu();
            // After the restart, Fiji's board is read by its key "2" and holds both saved scores,
            // best first.
            List<Highscore> fiji = HighscoreComponent.Global.GetScores("2");
            Assert.Equal(new long[] { 12, 7 }, new[] { fiji[0].Score, fiji[1].Score });
        }

        [Fact]
        public void PaidHallFromTheMainMenuShowsMatterhornThenTheOtherLevels()
        {
            GameHarness game = new GameHarness(paid: true).StartToMainMenu();
            DateTime when;
            // The score is placed on board "3", which is Denali's board.
            HighscoreComponent.Global.SetNewScore(PlayerIndex.One, PlayerIndex.One, "Denali Dan", 9, "3", false, out when);

            game.SelectMainMenuEntry("Hall of Manliness");
            game.TickUntil(() => game.Screen.Contains("Hall of Manliness - Matterhorn"), "Matterhorn's board");
            // The Hall opens on Matterhorn, so Denali's score is not shown at first.
            Assert.DoesNotContain("Denali Dan", game.Screen);

            // Two presses of Right reach Denali, and three presses of Left from there reach
            // Cyprus.
            game.Press(Buttons.DPadRight);
            game.Press(Buttons.DPadRight);
            Assert.Contains("Hall of Manliness - Denali", game.Screen);
            Assert.Contains(" 1. Denali Dan", game.Screen);

            game.Press(Buttons.DPadLeft);
            game.Press(Buttons.DPadLeft);
            game.Press(Buttons.DPadLeft);
            Assert.Contains("Hall of Manliness - Cyprus", game.Screen);

            game.PressUntil(Buttons.B, () => game.Find<HighScoreScreen>() == null, "Hall closed");
            Assert.True(game.Find<MainMenuScreen>().IsActive);
        }

        [Fact]
        public void LevelEndUnlocksTheAwardsForTheScoreAndTheAwardsScreenListsThemAfterARestart()
        {
            GameHarness game = new GameHarness(paid: true).StartToMainMenu();
            // A score of 5 is enough to unlock the award whose title toast must appear.
            EndLevel(game, LevelEnviron.Matterhorn, 5);
            game.TickUntil(() => game.Screen.Contains("Awardment Unlocked!"), "award toast");
            game.TickUntil(() => game.Screen.Contains("MAN-boy award - 4a"), "award toast title");

            game = new GameHarness(game.StorageFolder, paid: true).StartToMainMenu();
            game.SelectMainMenuEntry("Awards");
            // After the restart, three of the eight awards are still unlocked.
            game.TickUntil(() => game.Screen.Contains("Awardments Unlocked: 3 / 8"), "Awards screen");
            Assert.Contains("MAN-boy award (4a)", game.Screen);
            Assert.Contains("Completed by Player1", game.Screen);
        }

        [Fact]
        public void HighscoreEncodesDecodesAndSortsBestScoreThenNewestFirst()
        {
            Highscore a = new Highscore { When = new DateTime(2010, 5, 1, 12, 0, 0), Gamer = "Manly Man", Score = 42, Message = "" };
            Highscore b = new Highscore();
            // Decode must restore every field that Encode wrote.
            Assert.True(b.Decode(a.Encode()));
            Assert.Equal(new object[] { a.When, a.Gamer, a.Score, a.Message }, new object[] { b.When, b.Gamer, b.Score, b.Message });
            // Decode returns false for a string with too few fields, a first field it cannot
            // parse, and null.
            Assert.False(b.Decode("1;2;3"));
            Assert.False(b.Decode("x;Gamer;3;"));
            Assert.False(b.Decode(null));

            Highscore older = new Highscore { When = a.When.AddDays(-1), Gamer = "Manly Man", Score = 42 };
            Highscore lower = new Highscore { When = a.When, Gamer = "Manly Man", Score = 41 };
            List<Highscore> table = new List<Highscore> { lower, older, a };
            // Sorting puts the higher score first and, when scores are equal, the newer one first.
            // So the order is a, then older (same score, a day earlier), then lower.
            table.Sort();
            Assert.Equal(new[] { a, older, lower }, table);
            // Comparing with null returns a negative value, so a real entry sorts before null.
            Assert.True(a.CompareTo(null) < 0);
        }

        [Fact]
        public void BoardsKeepTheBestTenSortedAndDefaultScoresOnlyFillFreePlaces()
        {
            // The harness is built only to set up HighscoreComponent.Global.
            new GameHarness();
            HighscoreComponent scores = HighscoreComponent.Global;
            DateTime when;
            for (int i = 1; i <= 12; i++)
                scores.SetNewScore(PlayerIndex.One, PlayerIndex.One, "P" + i, i * 10 % 70, "1", false, out when);
            scores.SetNewScore(PlayerIndex.One, PlayerIndex.One, "Fiji", 5, "2", false, out when);
            // Default scores only fill free places: Matterhorn is already full, and Fiji keeps its
            // single real score on top, with defaults scoring 0 below it.
            scores.SetDefaultScores(new[] { "1", "2" });

            List<long> matterhorn = scores.GetScores("1").ConvertAll(h => h.Score);
            Assert.Equal(new long[] { 60, 50, 50, 40, 40, 30, 30, 20, 20, 10 }, matterhorn);
            List<Highscore> fiji = scores.GetScores("2");
            Assert.Equal(HighscoreComponent.TableLength, fiji.Count);
            Assert.Equal("Fiji", fiji[0].Gamer);
            Assert.Equal(0, fiji[9].Score);
        }

        [Fact]
        public void UnlockAwardFromPointsUnlocksEveryAwardTheScoreReachesOnce()
        {
            GameHarness game = new GameHarness();
            // The awards are used only after the menu content has loaded.
            game.TickUntil(() => NetworkStateManagementGame.MenuContentLoaded, "content loaded");

            // 4 points unlock three awards, 12 unlock two more, and −1 unlocks none.
            AwardComponent.UnlockAwardFromPoints(4, PlayerIndex.One, "Player1");
            AwardComponent.UnlockAwardFromPoints(12, PlayerIndex.One, "Player1");
            AwardComponent.UnlockAwardFromPoints(-1, PlayerIndex.One, "Player1");

            List<string> got = AwardComponent.AwardList.FindAll(a => a.HasGotten).ConvertAll(a => a.Title);
            // Five awards are unlocked, in list order, each only once, which leaves three of the
            // eight.
            Assert.Equal(new[] { "Naked Stench", "Close to\nNature", "MAN-boy award", "Pipe and\nSlippers", "Golden Armpit" }, got);
            Assert.Equal(3, AwardComponent.GetRemainingAwards());
            // The private popup list holds one entry for each award unlocked, so no award was
            // queued twice.
            Assert.Equal(5, GameHarness.GetStatic<System.Collections.IList>(typeof(AwardComponent), "awardPopUps").Count);
        }
    }
}
