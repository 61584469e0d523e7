/*
 * Drives the Menu scene with Play and StandIn commands and checks three things after each purchase
 * or reward. It reads the screen text that Play.Run and Play.Show return, the live counters on
 * GameDataManager.Instance, and the JSON saved under USER_INFO. After Play.ToMenu the player holds
 * 10 gems, 1000 gold, 5 hearts and two mails, so each cost below is read from how far those
 * numbers move. Store purchases go through StandInStore, which records attempts and credits
 * nothing until CompletePurchaseForTest is called.
 */
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	/// <summary>Shops, purchases, presents, settings and the info popups, opened from the Menu scene.</summary>
	public class ShopTests
	{
		/// <summary>The saved user info (PlayerPrefs USER_INFO).</summary>
		static string Saved()
		{
			// Tests match substrings such as "heartCount":15 against this string, so they rely on
			// the saved JSON keeping its key names and compact form.
			return PlayerPrefs.GetString("USER_INFO");
		}

		[Theory]
		[InlineData("OnClickHeartShop", 1, "\"heartCount\":15", 5)]
		[InlineData("OnClickGoldShop", 0, "\"goldCount\":6000", 0)]
		public void HeartsAndGoldAreBoughtWithGems(string shop, int row, string saved, int gemsLeft)
		{
			Play.ToMenu();
			Play.Run("click " + shop);
			// The row is found among the scene's BaseShopListItem components by ItemIdx, and its
			// buy handler is called directly; Step then lets the confirm popup appear before the
			// screen is read.
			StandIn.SceneObjects().SelectMany(o => o.GetComponents<BaseShopListItem>()).First(i => i.ItemIdx == row).OnClickBtnBuy();
			StandIn.Step();
			Assert.Contains("ConfirmPopup/textContent: Purchase complete!", Play.Show());
			// From 10 gems the heart row costs 5 and the gold row costs all 10, and in the second
			// case gold goes from 1000 to 6000.
			Assert.Equal(gemsLeft, GameDataManager.Instance.DiaCount);
			Assert.Contains(saved, Saved());
		}

		[Fact]
		public void TooFewGemsOffersTheGemTab()
		{
			Play.ToMenu();
			Play.Run("click OnClickGoldShop");
			// Row 3 costs more than the 10 gems held, so gems and gold stay unchanged, and
			// confirming the warning opens the item shop's gem tab, tabBgs1, whose first offer is
			// 750 gems.
			Assert.Contains("Not enough gems", Play.Run("click OnClickBtnBuy 3"));
			Assert.Equal(10, GameDataManager.Instance.DiaCount);
			Assert.Equal(1000, GameDataManager.Instance.GoldCount);
			string screen = Play.Run("click OnClickBtnOk");
			Assert.Contains("toggle ItemShopPopup/tabBgs1: on", screen);
			Assert.Contains("textCount: x 750", screen);
			Assert.Contains("textPrice: $0.99", screen);
		}

		[Fact]
		public void GemsGoThroughTheStoreWhichAnswersUnpaid()
		{
			Play.ToMenu();
			Play.Run("click OnClickDiaShop");
			string screen = Play.Run("click OnClickBtnBuy 2");
			// Buying gem row 2 only starts a store purchase: the attempt is recorded, no confirm
			// popup shows and gems stay at 10.
			Assert.Equal(new[] { "mahjong_dia_20000_common" }, StandInStore.PurchaseAttempts);
			Assert.DoesNotContain("ConfirmPopup", screen);
			Assert.Equal(10, GameDataManager.Instance.DiaCount);

			// Only the store's completion credits the gems, here 260, which takes the count from
			// 10 to 270.
			StandInStore.CompletePurchaseForTest("mahjong_dia_20000_common");
			Assert.Equal(270, GameDataManager.Instance.DiaCount);
		}

		[Theory]
		[InlineData("click OnClickBtnBuy 0 0", "lbItemCnts0: 3", 2, 1000)]
		[InlineData("click OnClickBtnBuy 5 0", "GameItemShopPopup/textItemCnts5: 11", 10, 500)]
		public void ItemShopSellsForGemsOrGoldAndRefreshesItsTarget(string buy, string count, int gems, int gold)
		{
			Play.ToMenu();
			// The 2 second run lets the stage load and its mode tip open, and OK closes the tip so
			// the in-game shop button can be clicked.
			Play.Run("click StartGame 0", 2f);
			Play.Command("click OnClickBtnOk");
			Play.Run("click OnClickBtnShop");
			// Row 0 is paid in gems (10 to 2) and row 5 in gold (1000 to 500), and each row's
			// count label is checked after the buy to show it was redrawn.
			string screen = Play.Run(buy);
			Assert.Contains(count, screen);
			Assert.Contains("Purchase complete!", screen);
			Assert.Equal(gems, GameDataManager.Instance.DiaCount);
			Assert.Equal(gold, GameDataManager.Instance.GoldCount);
		}

		[Fact]
		public void ItemShopShortOfGoldOffersTheGemShop()
		{
			Play.ToMenu();
			Play.Run("click OnClickBtnItemShop");
			// Row 2 is out of reach here, so the hammer count stays at 5 and OK leads to the same
			// gem tab the gold shop uses.
			Assert.Contains("Not enough gems", Play.Run("click OnClickBtnBuy 2 0"));
			Assert.Equal(5, GameDataManager.Instance.GetItemCnt(ItemType.Hammer));
			Assert.Contains("toggle ItemShopPopup/tabBgs1: on", Play.Run("click OnClickBtnOk"));
		}

		[Fact]
		public void StarShopTradesStarsForItemsAndATreasureLevel()
		{
			Play.ToMenu();
			GameDataManager.Instance.TotalStarCount = 130;
			// Counting "objButton/textButton:" entries gives the number of visible buy buttons,
			// nine before anything is bought.
			Assert.Equal(9, Play.Run("click OnClickBtnStarShop").Split("objButton/textButton:").Length - 1);
			string screen = Play.Run("click OnClickBtnStarBuy 1");
			// Row 1 costs 100 stars (130 to 30) and raises treasure 4 to level 1.
			Assert.Contains("lbTotalStarCount: 30", screen);
			Assert.Equal(1, GameDataManager.Instance.getTreasureLevel(4));
			// The bought treasure's button hides with its price.
			Assert.Equal(8, screen.Split("objButton/textButton:").Length - 1);
			Play.Command("click OnClickBtnOk");
			Play.Run("click OnClickBtnStarBuy 0");
			// Row 0 spends the remaining 30 stars on one heart, taking hearts from 5 to 6, and the
			// save shows the star total at 0.
			Assert.Equal(6, GameDataManager.Instance.HeartCount);
			Assert.Contains("\"totalStarCount\":0", Saved());
		}

		[Theory]
		[InlineData(3, "GameStartPopup/textTitle: Stage 2")]
		[InlineData(1, "textContent: You already have 3 stars on every cleared stage!")]
		public void TooFewStarsMovesToTheFirstClearedStageBelowThreeStars(int playStage, string shown)
		{
			Play.ToMenu();
			GameDataManager.Instance.PlayStage = playStage;
			// Stage 0 has 3 stars and stage 1 has 2, and the OK after the star warning looks for
			// the first cleared stage that is short of three stars.
			GameDataManager.Instance.setStar(0, 3);
			GameDataManager.Instance.setStar(1, 2);
			Play.Run("click OnClickBtnStarShop");
			Assert.Contains("Not enough stars", Play.Run("click OnClickBtnStarBuy 0"));
			// With PlayStage 3 both stages count as cleared, so OK opens the start popup for index
			// 1, titled Stage 2; with PlayStage 1 only stage 0 counts, and since it has 3 stars a
			// message appears instead.
			Assert.Contains(shown, Play.Run("click OnClickBtnOk", 2f));
		}

		[Fact]
		public void TreasureShopShowsEachTreasuresLevelAndEffects()
		{
			Play.ToMenu();
			GameDataManager.Instance.levUpTreasure(4);
			string screen = Play.Run("click OnClickBtnTreasure");
			Assert.Contains("textItemName: Golden Crown", screen);
			Assert.Contains("textCountInfo: 0/10", screen);
			// ChangeMenu switches the treasure page, and page 5 uses a fourth effect row,
			// itemCurInfo3.
			Assert.Contains("itemCurInfo3:", Play.Run("click ChangeMenu 5"));
			screen = Play.Run("click ChangeMenu 4");
			Assert.Contains("textItemName: Dragon Egg", screen);
			Assert.Contains("textCountInfo: 0/60", screen);
			Assert.Contains("itemCurInfo2: Hint chance +20", screen);
			// A row the treasure does not use is hidden with its text.
			Assert.DoesNotContain("itemCurInfo3:", screen);
		}

		[Fact]
		public void FirstPackageIsPricedByTheStoreAndStaysOfferedWhenUnpaid()
		{
			// A null second argument keeps the opening popups, so the first-package offer shows
			// with its price text taken from the store.
			Play.ToMenu("--spd off", null);
			Assert.Contains("FirstPackagePopup/textButton: $0.99", Play.Show());
			// Clicking buy only starts a store purchase, so the package flag, gem count and menu
			// offer stay as they were until the store completes it.
			Play.Run("click OnClickBtnBuyPackage");
			Assert.False(GameDataManager.Instance.IsBuyFirstPackage);
			Assert.Equal(10, GameDataManager.Instance.DiaCount);
			Assert.Contains("shown MenuController.objFirstPackage", Play.Show());

			StandInStore.CompletePurchaseForTest("mahjong_first_package_9000");
			Play.Run("click OnClickBtnOk");
			// The completed package credits 200 gems (10 to 210), and the menu then hides its
			// offer.
			Assert.Equal(210, GameDataManager.Instance.DiaCount);
			Assert.DoesNotContain("objFirstPackage", Play.Show());
		}

		[Fact]
		public void MailboxReceivesAPresentAndRemovesItsRow()
		{
			Play.ToMenu();
			Assert.Contains("You received Heart x5.", Play.Run("click OnClickBtnMail"));
			string screen = Play.Run("click OnClickBtnRecvPresent 0");
			Assert.DoesNotContain("Heart x5", screen);
			Assert.Contains("lbHeartCnt: 10", screen);
			// Receiving row 0 takes hearts from 5 to 10, removes its row and leaves one mail.
			Assert.Equal(1, GameDataManager.Instance.MailCount);
		}

		[Theory]
		[InlineData(80, "\"totalStarCount\":50", false)]
		[InlineData(97, "\"playStage\":50", true)]
		[InlineData(98, "\"playCaveStage\":50", true)]
		[InlineData(99, "\"playStage\":50", true)]
		public void MailTypesStarsAndStageOpenings(int type, string saved, bool quits)
		{
			Play.ToMenu();
			csNetworkManager.Instance.ClearParam();
			string data = JsonWriter.Serialize(new Dictionary<string, object> { { "id", GameDataManager.Instance.UserId }, { "type", type }, { "cnt", 50 } });
			csNetworkManager.Instance.AddParam("jsonData", "{\"enc\":0,\"data\":" + data + "}");
			// The request has no reply target, and Step lets the server's answer arrive before the
			// mailbox is opened.
			csNetworkManager.Instance.Request(RequestType._mail_add, null, string.Empty);
			StandIn.Step();
			Play.Run("click OnClickBtnMail");
			// The new mail is row 2, after the two starting mails.
			Play.Run("click OnClickBtnRecvPresent 2");
			Assert.Contains(saved, Saved());
			// Types 97, 98 and 99 move a stage to 50 and ask the app to quit, while type 80 adds
			// 50 stars and keeps it running.
			Assert.Equal(quits, StandIn.QuitRequested);
		}

		[Theory]
		[InlineData(2, 1.2f)]
		[InlineData(3, 1.5f)]
		public void SettingsSwitchSoundAndSpeedAndKeepThem(int toggle, float speed)
		{
			Play.ToMenu();
			Play.Run("click OnClickBtnSetting");
			Play.Command("click OnClicBtnBgm");
			Play.Command("click OnClicBtnEffect");
			// OnValueChangeToggle2 lights speeds1 and sets the time scale to 1.2, and
			// OnValueChangeToggle3 lights speeds2 and sets 1.5.
			string screen = Play.Run("click OnValueChangeToggle" + toggle);
			Assert.Contains("textBgm: OFF", screen);
			Assert.Contains("textEffect: OFF", screen);
			Assert.Contains("toggle SettingPopup/speeds" + (toggle - 1) + ": on", screen);
			Assert.Equal(speed, Time.timeScale);

			// After a restart the speed and both sound switches come back from storage, which
			// shows they were saved rather than only held in memory.
			Play.Restart();
			Assert.Equal(speed, Time.timeScale);
			Assert.False(SoundManager.Instance.OPTION_BGM);
			Assert.False(SoundManager.Instance.OPTION_EFFECT);
		}

		[Theory]
		[InlineData("OnClickBtnOk", "99999999")]
		[InlineData("OnClickBtnCancel", null)]
		public void ReviewIsAskedWhenStageTenOpens(string answer, string review)
		{
			Play.ToMenu();
			GameDataManager.Instance.PlayStage = 9;
			GameDataManager.Instance.MapIdx = 8;
			GameDataManager.Instance.IsNewStageOpen = true;
			GameDataManager.Instance.MenuType = MenuCreateType.Next;
			StandIn.LoadScene("Menu");
			Assert.Contains("textHelpSub: Please leave us a review!", Play.Run("wait 4"));
			Assert.DoesNotContain("GameReviewPopup", Play.Run("click " + answer));
			// OK stores the fixed value 99999999 and opens one URL, while Cancel stores today's
			// yyyyMMdd date and opens none.
			Assert.Equal(review ?? csTimeUtil.NowYMD(), PlayerPrefs.GetString("KEY_REVIEW"));
			Assert.Equal(review != null, StandIn.OpenedUrls.Count == 1);
		}

		[Fact]
		public void BattleInfoClosesOnlyAfterItsLight()
		{
			Play.ToMenu();
			Play.Command("click OnClickBattle");
			// The first OK leaves GameBattleInfoPopup on screen, and only a second OK closes it.
			Assert.Contains("popup: GameBattleInfoPopup", Play.Run("click OnClickOk"));
			Assert.DoesNotContain("GameBattleInfoPopup", Play.Run("click OnClickOk"));
		}

		[Fact]
		public void HalloweenOfferLeadsToTheEventMenu()
		{
			Play.ToMenu(close: null);
			Assert.Contains("popup: HalloweenOpenPopup", Play.Show());
			Assert.Contains("scene: HalloweenMenu", Play.Run("click OnClickOk"));
		}

		[Theory]
		[InlineData(0, "GameTipPopup/textTitle: Basket Mode")]
		[InlineData(3, "GameTipPopup/textTitle: Boss Mode")]
		public void StageStartShowsItsModeTip(int stage, string tip)
		{
			Play.ToMenu();
			// Starting stage 0 shows the Basket Mode tip and stage 3 the Boss Mode tip within the
			// 2 seconds waited, and OK closes the tip.
			Assert.Contains(tip, Play.Run("click StartGame " + stage, 2f));
			Assert.DoesNotContain("GameTipPopup", Play.Run("click OnClickBtnOk"));
		}
	}
}
