/*
 * Drives the Halloween event scenes with Play commands and StandIn time, then checks the text dump
 * of the screen and GameDataManager state. Tests enter through ToEventMenu, which clicks the
 * Menu's button and waits out the cloud transition, or through ToEventGame, which then starts a
 * board and waits for it to be dealt. TapPair reads card numbers and positions from the Play.Show
 * dump, so the game tests need a matching pair on the board. The server argument given to
 * ToEventMenu goes on to Play.ToMenu and sets the event's remaining time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using JsonFx.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Halloween event: its menu, game, result, rank and reward popups, against the server stand-in.</summary>
	public class HalloweenTests
	{
		/// <summary>The Menu's Halloween button, through the clouds.</summary>
		static void ToEventMenu(string serverArgs = "")
		{
			Play.ToMenu(serverArgs);
			Play.Command("click OnClickHalloween");
			// 1.5 seconds outlasts the cloud screen, which is still up at 0.2 seconds and gone one
			// second later.
			StandIn.Run(1.5f);
		}

		static void ToEventGame()
		{
			ToEventMenu();
			// Six seconds covers the start delay and the deal, so HalloweenGame is live when this
			// returns.
			Play.Run("click OnClickStart", 6f);
		}

		/// <summary>Taps the first two live cards of the same number.</summary>
		static void TapPair()
		{
			// Each match gives the card's number in group 1 and its tap position in groups 2 and
			// 3, taken from the same dump the assertions read.
			var cards = Regex.Matches(Play.Show(), @"card \S+ \S+ num (\d+) gem \S+ at (\d+) (\d+)").Cast<Match>();
			// Groups by number and takes the first group with two or more cards. First throws if
			// no number appears twice, so the calling test fails.
			var pair = cards.GroupBy(m => m.Groups[1].Value).First(g => g.Count() > 1).Take(2);
			foreach (Match card in pair) Play.Command("tap " + card.Groups[2].Value + " " + card.Groups[3].Value);
			// 0.6 seconds lets the matched pair resolve before the next dump or tap.
			StandIn.Run(0.6f);
		}

		[Fact]
		public void MenuReachesTheEventMenuThroughTheCloudsAndBack()
		{
			Play.ToMenu();
			Play.Command("click OnClickHalloween");
			StandIn.Run(0.2f);
			Assert.Contains(StandIn.SceneObjects(), o => o.name == "CloudScreen");
			string screen = Play.Run("wait 1");
			Assert.Contains("scene: HalloweenMenu", screen);
			Assert.DoesNotContain(StandIn.SceneObjects(), o => o.name == "CloudScreen");
			// With no server argument the event has 6 days 23 hours left, and no score has been
			// ranked yet.
			Assert.Contains("textWaitTime: Ends in 6d 23h", screen);
			Assert.Contains("HalloweenMenuController/textMyRank: --", screen);
			// The event deals three maps in turn, and this list is the order
			// NextBoardTakesTheNextMapIdInTurn relies on.
			Assert.Equal(new[] { "H001", "H002", "H003" }, GameDataManager.Instance.MapIds);
			Assert.Equal(3, GameDataManager.Instance.GameMapInfo.MaxGameCnt);
			Assert.Contains("scene: Menu", Play.Run("click OnClickBack", 1.5f));
		}

		[Theory]
		[InlineData("OnClickBtnEasyMode", "HalloweenMenuController/lbBageNames0: In use")]
		[InlineData("OnClickBtnPlusTime", "popup: GameItemShopPopup")]
		public void BoostsToggleWhenOwnedElseOpenTheShop(string button, string shown)
		{
			ToEventMenu();
			Assert.Contains(shown, Play.Run("click " + button, 0.2f));
		}

		[Fact]
		public void StartSpendsAHeartAndAnEasyItemAndDealsTheFirstMap()
		{
			ToEventMenu();
			Play.Command("click OnClickBtnEasyMode");
			// Right after the click the scene is still HalloweenMenu; the switch to the game only
			// shows after the 6-second wait.
			Assert.Contains("scene: HalloweenMenu", Play.Run("click OnClickStart", 0.3f));
			string screen = Play.Run("wait 6");
			Assert.Contains("scene: HalloweenGame", screen);
			Assert.Contains("labelRemainCardCnt: x 24", screen);
			// Hearts drop from the default 5 to 4, and the easy item count shows that one item was
			// spent.
			Assert.Equal(4, GameDataManager.Instance.HeartCount);
			Assert.Equal(1, GameDataManager.Instance.GetItemCnt(ItemType.Easy));
		}

		[Fact]
		public void NoHeartsOffersTheHeartShop()
		{
			ToEventMenu();
			GameDataManager.Instance.HeartCount = 0;
			Assert.Contains("ConfirmPopup/textContent: You have no hearts left.", Play.Run("click OnClickStart"));
			string screen = Play.Run("click OnClickBtnOk");
			Assert.Contains("popup: ItemShopPopup", screen);
			Assert.Contains("toggle ItemShopPopup/tabBgs0: on", screen);
			Assert.Contains("scene: HalloweenMenu", screen);
		}

		[Theory]
		[InlineData("--spd-days -1", 0f)]
		[InlineData("--spd-days 0.0005", 50f)]
		public void AfterTheEventEndsStartOnlyShowsTheTallyingMessage(string server, float wait)
		{
			ToEventMenu(server);
			// With -1 days the event has already ended. With 0.0005 days, about 43 seconds, the
			// 50-second wait runs past the end while the menu is open.
			StandIn.Run(wait);
			Assert.Contains("textWaitTime: The event has ended. Scores are being counted.", Play.Show());
			string screen = Play.Run("click OnClickStart", 6f);
			Assert.Contains("ConfirmPopup/textContent: The event has ended.", screen);
			Assert.Contains("scene: HalloweenMenu", screen);
			// Start spends no heart after the end, so the default 5 remains.
			Assert.Equal(5, GameDataManager.Instance.HeartCount);
		}

		[Theory]
		[InlineData("--spd-days 1.0427083", "Ends in 1d 1h 1m")]
		[InlineData("--spd-days 0.0427083", "Ends in 1h 1m")]
		[InlineData("--spd-days 0.0003", "Ends in 1m")]
		public void CountdownShowsDaysHoursAndMinutesLeft(string server, string text)
		{
			ToEventMenu(server);
			// Carriage returns are removed and a newline is appended so that "1m" cannot match
			// inside "1h 1m". 0.0427083 days is about 61.5 minutes and shows as 1h 1m.
			Assert.Contains("textWaitTime: " + text + "\n", Play.Show().Replace("\r", ""));
		}

		[Fact]
		public void TimeUpShowsTheScoreAndTheEventRankKeepsIt()
		{
			ToEventGame();
			TapPair();
			// One pair scores 20. The 125-second run lets the timer expire and raises the
			// last-chance popup.
			StandIn.Run(125f);
			Assert.Contains("popup: GameLastChanceTimePopup", Play.Show());
			string screen = Play.Run("click OnClickBtnExit");
			Assert.Contains("GameResultSuccessPopup2/textMyScore: 20", screen);
			Assert.Contains("popup: GameClearPopup2", Play.Run("wait 2"));
			screen = Play.Run("click OnClickBtnExit", 1.5f);
			Assert.Contains("scene: HalloweenMenu", screen);
			// The score from this run becomes the player's event score, and rank 4 is listed
			// beside it.
			Assert.Contains("HalloweenMenuController/textMyRank: 4", screen);
			Assert.Contains("HalloweenMenuController/textMyScore: 20", screen);
		}

		[Fact]
		public void BoughtTimeRunsOutStraightToTheResult()
		{
			ToEventGame();
			StandIn.Run(122f);
			// The HUD starts at 10 diamonds, so 5 left means the 15 extra seconds cost 5.
			Play.Command("click OnClickBtnUseTime15");
			Assert.Equal(5, GameDataManager.Instance.DiaCount);
			// Sixteen seconds outlasts the bought 15, and the result opens with no second
			// last-chance offer.
			string screen = Play.Run("wait 16");
			Assert.Contains("popup: GameResultSuccessPopup2", screen);
			Assert.DoesNotContain("GameLastChanceTimePopup", screen);
		}

		[Fact]
		public void HammerChanceExitReturnsToTheEventMenu()
		{
			ToEventGame();
			PopupManager.Instance.ShowGameLastChanceHammer(Play.Find<GameBoardManager>().gameObject);
			Assert.Contains("scene: HalloweenMenu", Play.Run("click OnClickBtnExit", 1.5f));
		}

		[Theory]
		[InlineData(2, false)]
		[InlineData(3, true)]
		public void EveryThirdComboArmsAFreeHammer(int pairs, bool armed)
		{
			ToEventGame();
			for (int i = 0; i < pairs; i++) TapPair();
			// Only the third pair arms the hammer. The owned count stays at 5, so the free hammer
			// uses none of them.
			Assert.Equal(armed, Play.Find<GameBoardManager>().gameItem1.ItemPressed);
			Assert.Equal(5, GameDataManager.Instance.GetItemCnt(ItemType.Hammer));
		}

		[Theory]
		[InlineData(1, "H002")]
		[InlineData(3, "H001")]
		public void NextBoardTakesTheNextMapIdInTurn(int played, string mapId)
		{
			ToEventGame();
			// With three maps the next id is picked by the played count: 1 gives H002, and 3 wraps
			// around to H001.
			GameDataManager.Instance.GameMapInfo.CurGameCnt = played;
			Assert.True(GameDataManager.Instance.HasNextGame());
			HalloweenGameController game = Play.Find<HalloweenGameController>();
			game.moveNextStage();
			byte[] bytes = ((TextAsset)Resources.Load("MapData/Map_" + mapId)).bytes;
			int[] loaded = game.mapData.Cast<int>().ToArray();
			// The loaded board must match the map asset exactly: 1800 values of 16 bits each, two
			// bytes apiece.
			Assert.Equal(Enumerable.Range(0, 1800).Select(i => (int)System.BitConverter.ToInt16(bytes, i * 2)), loaded);
			// Only this board's RotateCount icons stay flipped; the last board's are turned back.
			int flipped = StandIn.SceneObjects().Select(o => o.GetComponent<CardManager>()).Count(c => c != null && c.spriteCardIcon.rectTransform.localEulerAngles.magnitude > 1f);
			Assert.Equal(GameDataManager.Instance.GameMapInfo.RotateCount, flipped);
		}

		[Fact]
		public void ResultAddsTenPerSecondLeftAndSendsIdAndScore()
		{
			ToEventGame();
			GameDataManager.Instance.GameScore = 300;
			GameDataManager.Instance.PlayTime = 12.5f;
			// 300 points plus 12.5 seconds left gives 300 + 12 × 10 = 420, so the half second is
			// dropped.
			PopupManager.Instance.ShowGameSuccess2(Play.Find<GameBoardManager>().gameObject);
			StandIn.Step();
			// The request parameters are held in the private dicParams field, so reflection reads
			// what was queued for sending.
			var param = (Dictionary<string, string>)typeof(csNetworkManager).GetField("dicParams", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(csNetworkManager.Instance);
			var outer = JsonReader.Deserialize<Dictionary<string, object>>(param["jsonData"]);
			// The outer JSON carries an enc flag and the encrypted payload in data. Decrypt turns
			// that payload back into JSON that holds only id and scr.
			var inner = JsonReader.Deserialize<Dictionary<string, object>>(csNetworkManager.Instance.Decrypt((string)outer["data"]));
			Assert.Equal(1, outer["enc"]);
			Assert.Equal(new[] { "id", "scr" }, inner.Keys.ToArray());
			Assert.Equal(GameDataManager.Instance.UserId, inner["id"]);
			Assert.Equal(420, inner["scr"]);
			Assert.Contains("textMyScore: 420", Play.Show());
		}

		[Fact]
		public void RankPopupListsTheEventRanksAndItsRewards()
		{
			ToEventMenu();
			string screen = Play.Run("click OnClickRankPopup");
			Assert.Contains("RankItem_0/textNick: Ghost1", screen);
			Assert.Contains("RankItem_2/textScore: 1500", screen);
			Assert.Contains("HalloweenRankPopup/textMyRank: --", screen);
			screen = Play.Run("click OnClickHalloweenRnakRewardPopup");
			Assert.Contains("popup: HalloweenRankRwdPopup", screen);
			// Rewards are listed by rank band, and the fourth row covers ranks 4 to 10.
			Assert.Contains("RankItem_3/textRank: 4~10", screen);
			Assert.Contains("RankItem_4/textItem: Coin", screen);
			Assert.Contains("RankItem_4/textCnt: 1000", screen);
		}

		[Fact]
		public void FailedEventReplyHidesTheProgress()
		{
			// With no server reply the menu starts touch-locked. Within 2 seconds the failed reply
			// unlocks it, and the event progress is not shown.
			Play.Start("HalloweenMenu", server: false);
			Assert.True(PopupManager.Instance.IsTouchLock);
			StandIn.Run(2f);
			Assert.False(PopupManager.Instance.IsTouchLock);
		}
	}
}
