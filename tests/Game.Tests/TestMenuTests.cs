/*
 * Reaches the server test menu from the title, where the test button shows only when the server
 * runs in test mode. The tests then check the map number buttons, the map download and the stage
 * exits. ToTestMenu and StartStage wait fixed simulated seconds so that each following click finds
 * its screen loaded.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The title's test button (server "ver" mode "test") and the server test menu.</summary>
	public class TestMenuTests
	{
		/// <summary>The title with the server stand-in in "test" mode, then the test button.</summary>
		static void ToTestMenu()
		{
			Play.Start(serverArgs: "--mode test");
			StandIn.Run(6f);
			Assert.Contains("shown MainController.objButtonTest", Play.Show());
			Play.Command("click BtnTestServer");
			StandIn.Run(0.5f);
		}

		static void StartStage(int ups = 0)
		{
			ToTestMenu();
			// Each BtnUp_1 raises the map number by one from 1, so 4 ups select map 5.
			for (int i = 0; i < ups; i++) Play.Command("click BtnUp_1");
			Play.Command("click BtnStartGame");
			StandIn.Run(2f);
			// OK closes the start popup, Start begins the stage, and 5 seconds pass before the
			// board is read.
			Play.Command("click OnClickBtnOk");
			Play.Command("click OnClickBtnStart");
			StandIn.Run(5f);
		}

		[Fact]
		public void TestButtonOpensTheServerTestMenu()
		{
			ToTestMenu();
			Assert.Equal("TestMenuServer", StandIn.ActiveSceneName);
			Assert.Contains("textMapIdx: 1", Play.Show());
		}

		[Theory]
		[InlineData("BtnUp_10 BtnUp_1", "12")]
		[InlineData("BtnUp_100 BtnDown_10", "91")]
		[InlineData("BtnUp_1 BtnDown_100", "1")]
		public void MapNumberButtons(string clicks, string shown)
		{
			ToTestMenu();
			// The number starts at 1: +10 +1 gives 12, +100 -10 gives 91, and +1 -100 stops at 1
			// instead of going below it.
			foreach (string click in clicks.Split(' ')) Play.Command("click " + click);
			Assert.Contains("textMapIdx: " + shown, Play.Show());
		}

		[Fact]
		public void StartGameFetchesTheTestMapThenOpensTheStartPopup()
		{
			ToTestMenu();
			Play.Command("click BtnUp_1");
			string screen = Play.Run("click BtnStartGame", 2f);
			Assert.Contains("popup: GameStartPopup", screen);
			Assert.Contains("textTitle: Stage 2", screen);
			Assert.Equal(GamePlayMode.TestServerMode, GameDataManager.Instance.GamePlayMode);
			Assert.Equal(1, GameDataManager.Instance.MapIdx);
			// The displayed Stage 2 is map index 1, and its map data is the text downloaded from
			// the server.
			Assert.Equal(3600, GameDataManager.Instance.NetMapData.Length);
		}

		[Fact]
		public void AMissingTestMapShowsTheError()
		{
			ToTestMenu();
			Play.Command("click BtnUp_100");
			string screen = Play.Run("click BtnStartGame", 2f);
			Assert.DoesNotContain("popup:", screen);
			// Map 101 is not on the server, so no popup opens and the 404 status shows as the
			// error text.
			Assert.Contains("textErrorMsg: 404", screen);
		}

		[Fact]
		public void TheTestMenuDealsTheMapItDownloaded()
		{
			// Map_0005 is served by the test host alone; the game ships no copy of it.
			StartStage(4);
			string screen = Play.Show();
			Assert.Contains("labelRemainCardCnt: x 20", screen);
			Assert.Contains("card Card_", screen);
		}

		[Theory]
		[InlineData("pause")]
		[InlineData("clear")]
		[InlineData("fail")]
		public void TestStageExitsReturnToTheMenu(string exit)
		{
			StartStage();
			if (exit == "pause") Play.Command("click BtnPause");
			// Clear and fail call the board's result methods directly, and every exit path offers
			// the same exit button back to Menu.
			if (exit == "clear") Play.Find<GameBoardManager>().ShowGameResultPopup();
			if (exit == "fail") Play.Find<GameBoardManager>().ShowGameOver();
			StandIn.Step();
			Play.Command("click OnClickBtnExit");
			StandIn.Run(1f);
			Assert.Equal("Menu", StandIn.ActiveSceneName);
		}
	}
}
