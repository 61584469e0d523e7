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
		/// <summary>Title, Start, then the Menu with its first popup (the Halloween or package offer) closed.</summary>
		static void ToMenu(string serverArgs = "", string close = "OnClickCancel")
		{
			Play.Start(serverArgs: serverArgs);
			StandIn.Run(6f);
			Play.Command("click BtnStartGame");
			StandIn.Run(2f);
			if (close != null) Play.Command("click " + close);
		}

		static string Saved()
		{
			return PlayerPrefs.GetString("USER_INFO");
		}

		static string Run(string command, float seconds = 1f)
		{
			Play.Command(command);
			StandIn.Run(seconds);
			return Play.Show();
		}

		[Theory]
		[InlineData("OnClickHeartShop", 1, "\"heartCount\":15", 5)]
		[InlineData("OnClickGoldShop", 0, "\"goldCount\":6000", 0)]
		public void HeartsAndGoldAreBoughtWithGems(string shop, int row, string saved, int gemsLeft)
		{
			ToMenu();
			Run("click " + shop);
			StandIn.SceneObjects().SelectMany(o => o.GetComponents<BaseShopListItem>()).First(i => i.ItemIdx == row).OnClickBtnBuy();
			StandIn.Step();
			Assert.Contains("ConfirmPopup/textContent: Purchase complete!", Play.Show());
			Assert.Equal(gemsLeft, GameDataManager.Instance.DiaCount);
			Assert.Contains(saved, Saved());
		}

		[Fact]
		public void TooFewGemsOffersTheGemTab()
		{
			ToMenu();
			Run("click OnClickGoldShop");
			Assert.Contains("Not enough gems", Run("click OnClickBtnBuy 3"));
			Assert.Equal(10, GameDataManager.Instance.DiaCount);
			Assert.Equal(1000, GameDataManager.Instance.GoldCount);
			string screen = Run("click OnClickBtnOk");
			Assert.Contains("toggle ItemShopPopup/tabBgs1: on", screen);
			Assert.Contains("textCount: x 750", screen);
			Assert.Contains("textPrice: $0.99", screen);
		}

		[Fact]
		public void GemsGoThroughTheStoreWhichAnswersUnpaid()
		{
			ToMenu();
			Run("click OnClickDiaShop");
			string screen = Run("click OnClickBtnBuy 2");
			Assert.Equal(new[] { "mahjong_dia_20000_common" }, StandInStore.PurchaseAttempts);
			Assert.DoesNotContain("ConfirmPopup", screen);
			Assert.Equal(10, GameDataManager.Instance.DiaCount);

			StandInStore.CompletePurchaseForTest("mahjong_dia_20000_common");
			Assert.Equal(270, GameDataManager.Instance.DiaCount);
		}

		[Theory]
		[InlineData("click OnClickBtnBuy 0 0", "lbItemCnts0: 3", 2, 1000)]
		[InlineData("click OnClickBtnBuy 5 0", "GameItemShopPopup/textItemCnts5: 11", 10, 500)]
		public void ItemShopSellsForGemsOrGoldAndRefreshesItsTarget(string buy, string count, int gems, int gold)
		{
			ToMenu();
			Run("click StartGame 0", 2f);
			Play.Command("click OnClickBtnOk");
			Run("click OnClickBtnShop");
			string screen = Run(buy);
			Assert.Contains(count, screen);
			Assert.Contains("Purchase complete!", screen);
			Assert.Equal(gems, GameDataManager.Instance.DiaCount);
			Assert.Equal(gold, GameDataManager.Instance.GoldCount);
		}

		[Fact]
		public void ItemShopShortOfGoldOffersTheGemShop()
		{
			ToMenu();
			Run("click OnClickBtnItemShop");
			Assert.Contains("Not enough gems", Run("click OnClickBtnBuy 2 0"));
			Assert.Equal(5, GameDataManager.Instance.GetItemCnt(ItemType.Hammer));
			Assert.Contains("toggle ItemShopPopup/tabBgs1: on", Run("click OnClickBtnOk"));
		}

		[Fact]
		public void StarShopTradesStarsForItemsAndATreasureLevel()
		{
			ToMenu();
			GameDataManager.Instance.TotalStarCount = 130;
			Run("click OnClickBtnStarShop");
			Assert.Contains("lbTotalStarCount: 30", Run("click OnClickBtnStarBuy 1"));
			Assert.Equal(1, GameDataManager.Instance.getTreasureLevel(4));
			Play.Command("click OnClickBtnOk");
			Run("click OnClickBtnStarBuy 0");
			Assert.Equal(6, GameDataManager.Instance.HeartCount);
			Assert.Contains("\"totalStarCount\":0", Saved());
		}

		[Fact]
		public void TooFewStarsMovesToTheFirstStageBelowThreeStars()
		{
			ToMenu();
			GameDataManager.Instance.PlayStage = 3;
			GameDataManager.Instance.setStar(0, 3);
			GameDataManager.Instance.setStar(1, 2);
			Run("click OnClickBtnStarShop");
			Assert.Contains("Not enough stars", Run("click OnClickBtnStarBuy 0"));
			Assert.Contains("GameStartPopup/textTitle: Stage 2", Run("click OnClickBtnOk", 2f));
		}

		[Fact]
		public void TreasureShopShowsEachTreasuresLevelAndEffects()
		{
			ToMenu();
			GameDataManager.Instance.levUpTreasuer(4);
			string screen = Run("click OnClickBtnTreasure");
			Assert.Contains("textItemName: Golden Crown", screen);
			Assert.Contains("textCountInfo: 0/10", screen);
			screen = Run("click ChangeMenu 4");
			Assert.Contains("textItemName: Dragon Egg", screen);
			Assert.Contains("textCountInfo: 0/60", screen);
			Assert.Contains("itemCurInfo2: Hint chance +20", screen);
		}

		[Fact]
		public void FirstPackageIsPricedByTheStoreAndStaysOfferedWhenUnpaid()
		{
			ToMenu("--spd off", null);
			Assert.Contains("FirstPackagePopup/textButton: $0.99", Play.Show());
			Run("click OnClickBtnBuyPackage");
			Assert.False(GameDataManager.Instance.IsBuyFirstPackage);
			Assert.Equal(10, GameDataManager.Instance.DiaCount);
			Assert.Contains("shown MenuController.objFirstPackage", Play.Show());

			StandInStore.CompletePurchaseForTest("mahjong_first_package_9000");
			Run("click OnClickBtnOk");
			Assert.Equal(210, GameDataManager.Instance.DiaCount);
			Assert.DoesNotContain("objFirstPackage", Play.Show());
		}

		[Fact]
		public void MailboxReceivesAPresentAndRemovesItsRow()
		{
			ToMenu();
			Assert.Contains("You received Heart x5.", Run("click OnClickBtnMail"));
			string screen = Run("click OnClickBtnRecvPresent 0");
			Assert.DoesNotContain("Heart x5", screen);
			Assert.Contains("lbHeartCnt: 10", screen);
			Assert.Equal(1, GameDataManager.Instance.MailCount);
		}

		[Theory]
		[InlineData(80, "\"totalStarCount\":50", false)]
		[InlineData(97, "\"playStage\":50", true)]
		[InlineData(98, "\"playCaveStage\":50", true)]
		[InlineData(99, "\"playStage\":50", true)]
		public void MailTypesStarsAndStageOpenings(int type, string saved, bool quits)
		{
			ToMenu();
			csNetworkManager.Instance.ClearParam();
			string data = JsonWriter.Serialize(new Dictionary<string, object> { { "id", GameDataManager.Instance.UserId }, { "type", type }, { "cnt", 50 } });
			csNetworkManager.Instance.AddParam("jsonData", "{\"enc\":0,\"data\":" + data + "}");
			csNetworkManager.Instance.Request(RequestType._mail_add, null, string.Empty);
			StandIn.Step();
			Run("click OnClickBtnMail");
			Run("click OnClickBtnRecvPresent 2");
			Assert.Contains(saved, Saved());
			Assert.Equal(quits, StandIn.QuitRequested);
		}

		[Theory]
		[InlineData(2, 1.2f)]
		[InlineData(3, 1.5f)]
		public void SettingsSwitchSoundAndSpeedAndKeepThem(int toggle, float speed)
		{
			ToMenu();
			Run("click OnClickBtnSetting");
			Play.Command("click OnClicBtnBgm");
			Play.Command("click OnClicBtnEffect");
			string screen = Run("click OnValueChangeToggle" + toggle);
			Assert.Contains("textBgm: OFF", screen);
			Assert.Contains("textEffect: OFF", screen);
			Assert.Contains("toggle SettingPopup/speeds" + (toggle - 1) + ": on", screen);
			Assert.Equal(speed, Time.timeScale);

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
			ToMenu();
			GameDataManager.Instance.PlayStage = 9;
			GameDataManager.Instance.MapIdx = 8;
			GameDataManager.Instance.IsNewStageOpen = true;
			GameDataManager.Instance.MenuType = MenuCreateType.Next;
			StandIn.LoadScene("Menu");
			Assert.Contains("textHelpSub: Please leave us a review!", Run("wait 4"));
			Assert.DoesNotContain("GameReviewPopup", Run("click " + answer));
			Assert.Equal(review ?? csTimeUtil.NowYMD(), PlayerPrefs.GetString("KEY_REVIEW"));
			Assert.Equal(review != null, StandIn.OpenedUrls.Count == 1);
		}

		[Fact]
		public void CaveModeShowsItsInfoAndLocksStagesPastTheStory()
		{
			ToMenu();
			Assert.Contains("Cave Mode opens after stage 40.", Run("click OnClickChangeMode"));
			Play.Command("click OnClickBtnOk");
			GameDataManager.Instance.PlayStage = 40;
			Assert.Contains("GameGrayInfoPopup/textTitle: Cave Mode", Run("click OnClickChangeMode", 2f));
			Assert.DoesNotContain("GameGrayInfoPopup", Run("click OnClickOk"));
			Assert.Contains("Clear stage 46 in Story Mode first.", Run("click StartGame 45"));
			Assert.Contains("scene: Menu", Run("click OnClickBtnOk", 2f));
		}

		[Fact]
		public void BattleInfoClosesOnlyAfterItsLight()
		{
			ToMenu();
			Play.Command("click OnClickBattle");
			Assert.Contains("popup: GameBattleInfoPopup", Run("click OnClickOk"));
			Assert.DoesNotContain("GameBattleInfoPopup", Run("click OnClickOk"));
		}

		[Fact]
		public void HalloweenOfferLeadsToTheEventMenu()
		{
			ToMenu(close: null);
			Assert.Contains("popup: HalloweenOpenPopup", Play.Show());
			Assert.Contains("scene: HalloweenMenu", Run("click OnClickOk"));
		}

		[Theory]
		[InlineData(0, "GameTipPopup/textTitle: Basket Mode")]
		[InlineData(3, "GameTipPopup/textTitle: Boss Mode")]
		public void StageStartShowsItsModeTip(int stage, string tip)
		{
			ToMenu();
			Assert.Contains(tip, Run("click StartGame " + stage, 2f));
			Assert.DoesNotContain("GameTipPopup", Run("click OnClickBtnOk"));
		}
	}
}
