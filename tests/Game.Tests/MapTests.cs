/*
 * Drives the story map, cave mode and stage start popup through Play commands, checking screen
 * dumps and GameDataManager state. ToMenu sets the saved progress after the title has loaded and
 * before the map opens, so the map builds from those values. The heart timer is reset to now so
 * that no hearts come back during a test. Icon finds a live MapIconController by stage index, and
 * only icons the scroll recycler currently shows can be found. Later tests call GameDataManager
 * directly to check heart recharge and the parsing of map info lines.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The story map, cave mode and the stage start popup (Menu, MenuCave, GameStartPopup).</summary>
	public class MapTests
	{
		/// <summary>Title screen, saved progress as given, then the story map with the Halloween notice closed.</summary>
		static string ToMenu(int playStage = 0, int hearts = 5, params int[] stars)
		{
			Play.Start();
			StandIn.Run(6f);
			GameDataManager.Instance.PlayStage = playStage;
			// Stars go by stage index, so stars[0] is stage 1's count.
			for (int i = 0; i < stars.Length; i++) GameDataManager.Instance.setStar(i, stars[i]);
			GameDataManager.Instance.HeartCount = hearts;
			// Resetting the heart timer to now keeps the given count from climbing back toward 5
			// during the test.
			GameDataManager.Instance.initUseHeartTime(csTimeUtil.GetCurrentTime());
			Play.Command("click BtnStartGame");
			StandIn.Run(2f);
			return Play.Run("click OnClickCancel");
		}

		static MapIconController Icon(int mapIdx)
		{
			return StandIn.SceneObjects().SelectMany(o => o.GetComponents<MapIconController>()).First(i => i.MapIdx == mapIdx);
		}

		[Fact]
		public void MenuShowsReachedStageHudAndHero()
		{
			// Stage 5 is reached and there are 3 hearts. Stage 1 has 3 stars and stage 2 has 1.
			string screen = ToMenu(4, 3, 3, 1);
			Assert.Contains("scene: Menu", screen);
			Assert.Contains("hero on stage 5", screen);
			Assert.Contains("lbHeartCnt: 3", screen);
			Assert.True(Play.Find<UserInfoPopup>().objContainer.activeInHierarchy, "HUD container");
			Assert.True(Play.Find<UserInfoPopup>().objHeart.activeInHierarchy, "HUD heart");
			Assert.Contains("lbDiaCnt: 10", screen);
			Assert.Contains("lbGoldCnt: 1000", screen);
			// The icon at index PlayStage, stage 5, shows its image and the next one does not.
			Assert.True(Icon(4).imgIcon.gameObject.activeSelf);
			Assert.False(Icon(5).imgIcon.gameObject.activeSelf);
			MapIconController second = Icon(1);
			// Stage 2 has one star, so only the first of its three star sprites is lit.
			Assert.Equal(new[] { true, false, false }, second.stars.Select(s => s.sprite == second.imgStarOn));
		}

		[Fact]
		public void ScrollingRecyclesTheIcons()
		{
			ToMenu();
			RectTransform content = Play.Find<MapMainController>().contentRectTransform;
			// At this offset the twenty pooled icons are renumbered to cover stages 12 to 31,
			// indices 11 to 30.
			content.anchoredPosition = new Vector2(0, -1987);
			StandIn.Step();
			Assert.Equal(Enumerable.Range(11, 20), StandIn.SceneObjects().SelectMany(o => o.GetComponents<MapIconController>()).Select(i => i.MapIdx).OrderBy(i => i));
			content.anchoredPosition = Vector2.zero;
			StandIn.Step();
			// Labels show the index plus one, so index 0 reads "1" after scrolling back.
			Assert.Equal("1", Icon(0).labMapNum.text);
		}

		[Fact]
		public void AFlingPastAWholeIconRangeNumbersTheIconsFromTheNewRange()
		{
			ToMenu(40);
			// Starting at stage 40 and jumping to the top skips past several icon ranges, yet the
			// pool must still cover indices 0 to 19.
			Play.Find<MapMainController>().contentRectTransform.anchoredPosition = Vector2.zero;
			StandIn.Step();
			Assert.Equal(Enumerable.Range(0, 20), StandIn.SceneObjects().SelectMany(o => o.GetComponents<MapIconController>()).Select(i => i.MapIdx).OrderBy(i => i));
		}

		[Fact]
		public void CloudsDriftLeftAndWrap()
		{
			ToMenu();
			Transform cloud = Play.Find<MapCloudManager>().transform;
			float x = cloud.localPosition.x;
			StandIn.Run(1f);
			// The cloud drifts about 100 units per second; the range allows for frame timing.
			Assert.InRange(x - cloud.localPosition.x, 79f, 121f);
			cloud.localPosition = new Vector3(-449, 0, 0);
			// Once the cloud passes the left limit, one step jumps it to 450 on the right.
			StandIn.Step();
			Assert.Equal(450f, cloud.localPosition.x);
		}

		[Theory]
		[InlineData("OnClickDiaShop", "tabBgs1: on")]
		public void HudButtonsOpenTheirShopTab(string button, string tab)
		{
			ToMenu();
			string screen = Play.Run("click " + button);
			Assert.Contains("popup: ItemShopPopup", screen);
			Assert.Contains(tab, screen);
		}

		[Fact]
		public void StartGameOpensTheStartPopupOfStage1()
		{
			ToMenu(playStage: 1);
			GameDataManager.Instance.setStar(0, 2);
			// StartGame takes the stage index, so 0 opens Stage 1 with the 2 stars just set.
			string screen = Play.Run("click StartGame 0", 2f);
			Assert.Contains("popup: GameStartPopup", screen);
			Assert.Contains("textTitle: Stage 1", screen);
			Assert.Contains("textMode: Basket Mode", screen);
			Assert.Contains("textMissionHelp: Clear all the cards!", screen);
			Assert.Contains("textNick: Rival1", screen);
			Assert.Equal(2, Play.Find<GameStartPopup>().spStars.Count(s => s.gameObject.activeSelf));
		}

		[Fact]
		public void BoostTogglesWhenOwnedElseOpensItemShop()
		{
			ToMenu();
			Play.Run("click StartGame 0", 2f);
			Assert.Contains("lbBageNames0: In use", Play.Run("click OnClickBtnEasyMode", 0.1f));
			Assert.Contains("popup: GameItemShopPopup", Play.Run("click OnClickBtnPlusTime", 0.5f));
		}

		[Fact]
		public void StartSpendsAHeartAndOpensTheGame()
		{
			ToMenu();
			Play.Run("click StartGame 0", 2f);
			Play.Command("click OnClickBtnStart");
			// Clicking does not spend the heart; it is taken during the scene change and saved to
			// the user info in player prefs.
			Assert.Equal(5, GameDataManager.Instance.HeartCount);
			StandIn.Run(4f);
			Assert.Equal("Game", StandIn.ActiveSceneName);
			Assert.Equal(4, GameDataManager.Instance.HeartCount);
			Assert.Contains("\"heartCount\":4", csPlayerPrefs.GetUserInfo());
		}

		[Fact]
		public void StartWithoutHeartsAsksToBuyHearts()
		{
			ToMenu(hearts: 0);
			Play.Run("click StartGame 0", 2f);
			string screen = Play.Run("click OnClickBtnStart", 2f);
			Assert.Contains("textContent: You have no hearts left.", screen);
			screen = Play.Run("click OnClickBtnOk");
			Assert.Contains("popup: ItemShopPopup", screen);
			Assert.Contains("tabBgs0: on", screen);
			Assert.Equal("Menu", StandIn.ActiveSceneName);
		}

		[Fact]
		public void Stage5ComesFromTheServerThenFromTheSavedCopy()
		{
			ToMenu(playStage: 4);
			Assert.Contains("textTitle: Stage 5", Play.Run("click StartGame 4", 2f));
			string info = Path.Combine(Application.dataPath, "ServerMap", "MapInfo_0005");
			Assert.True(File.Exists(Path.Combine(Application.dataPath, "ServerMap", "Map_0005")));
			Play.Run("click OnClickBtnOk", 0.1f);
			Play.Run("click OnClickBtnExit", 0.1f);
			// The saved copy of the stage 5 info is edited so that its fifth field, the play time,
			// goes from 0 to 60. The next start shows Time Attack, so it reads this saved copy.
			File.WriteAllText(info, File.ReadAllText(info).Replace("5|0|0|2|0|", "5|0|0|2|60|"));
			Assert.Contains("textMode: Time Attack", Play.Run("click StartGame 4", 2f));
			Assert.Contains("labelRemainCardCnt: x 20", Play.Run("click OnClickBtnStart", 8f));
		}

		[Fact]
		public void LockedStageDoesNothing()
		{
			ToMenu(playStage: 1);
			// At PlayStage 1, index 2 is locked and nothing opens, while index 1 opens Stage 2.
			Icon(2).StartGame();
			StandIn.Run(2f);
			Assert.DoesNotContain("popup: GameStartPopup", Play.Show());
			Icon(1).StartGame();
			StandIn.Run(2f);
			Assert.Contains("textTitle: Stage 2", Play.Show());
		}

		[Theory]
		[InlineData(39, "Menu")]
		[InlineData(40, "MenuCave")]
		public void CaveModeOpensAtStage40(int playStage, string scene)
		{
			ToMenu(playStage);
			string screen = Play.Run("click OnClickChangeMode", 2f);
			Assert.Equal(scene, StandIn.ActiveSceneName);
			// Below 40 a message appears and the story map with its heart HUD stays. At 40
			// MenuCave loads with its info popup and a background material.
			Assert.Equal(playStage < 40, screen.Contains("textContent: Cave Mode opens after stage 40."));
			Assert.Equal(playStage >= 40, screen.Contains("popup: GameGrayInfoPopup"));
			Assert.Equal(playStage < 40, screen.Contains("lbHeartCnt"));
			Assert.Equal(playStage >= 40, Play.Find<MapBgController>().textureBg.material != null);
		}

		[Fact]
		public void CaveStagePastStoryProgressOffersStoryMode()
		{
			ToMenu(40);
			Play.Run("click OnClickChangeMode", 3f);
			Assert.DoesNotContain("GameGrayInfoPopup", Play.Run("click OnClickOk"));
			GameDataManager.Instance.PlayStage = 41;
			string screen = Play.Run("click StartGame 40");
			// A cave stage whose story stage is not yet cleared offers Story Mode instead of the
			// start popup, and OK switches back.
			Assert.Contains("textContent: Clear stage 41 in Story Mode first.", screen);
			Assert.DoesNotContain("GameStartPopup", screen);
			Play.Run("click OnClickBtnOk", 2f);
			Assert.Equal("Menu", StandIn.ActiveSceneName);
			Assert.Equal(GamePlayMode.StroyMode, GameDataManager.Instance.GamePlayMode);
		}

		[Fact]
		public void BackReturnsToTheTitle()
		{
			ToMenu();
			Assert.Contains("scene: Main", Play.Run("click BtnBack", 2f));
		}

		[Theory]
		[InlineData(1, "textTitle: Stage 2")]
		[InlineData(10, "popup: TreasureShopPopup")]
		public void FirstClearRevealsTheNextStage(int playStage, string shown)
		{
			Play.Start();
			StandIn.Run(6f);
			GameDataManager.Instance.PlayStage = playStage;
			GameDataManager.Instance.MapIdx = playStage - 1;
			GameDataManager.Instance.IsNewStageOpen = true;
			GameDataManager.Instance.MenuType = MenuCreateType.Next;
			StandIn.LoadScene("Menu");
			StandIn.Run(1f);
			// The hero first stands hidden on the stage just cleared, then moves on. At stage 10
			// this also opens the treasure shop.
			Assert.Contains("hero on stage " + playStage + " (hidden)", Play.Show());
			StandIn.Run(4f);
			string screen = Play.Show();
			Assert.Contains("hero on stage " + (playStage + 1), screen);
			Assert.Contains(shown, screen);
			Assert.False(GameDataManager.Instance.IsNewStageOpen);
		}

		[Theory]
		[InlineData(2, 1300, "4", "08:")]
		[InlineData(3, 6000, "5", "MAX")]
		[InlineData(4, 599, "4", "00:0")]
		public void HeartsComeBackEvery600SecondsUpTo5(int hearts, int elapsed, string count, string help)
		{
			ToMenu();
			GameDataManager.Instance.HeartCount = hearts;
			// Hearts return one per 600 seconds, capped at 5. 2 hearts after 1300 s gives 4, with
			// 500 s left, shown as 08:… 3 hearts after 6000 s is capped at 5 and shows MAX. 4
			// hearts after 599 s stays at 4 with 1 s left.
			GameDataManager.Instance.initUseHeartTime(csTimeUtil.GetCurrentTime() - elapsed);
			PopupManager.Instance.RefreshMyInfo();
			StandIn.Run(0.1f);
			string screen = Play.Show();
			Assert.Contains("lbHeartCnt: " + count, screen);
			Assert.Contains("labHeartHelp: " + help, screen);
		}

		[Fact]
		public void SpendingTheFifthHeartStartsTheCharge()
		{
			Play.Start();
			GameDataManager.Instance.initUseHeartTime(0);
			// UseHeart from a full stock starts the charge clock.
			Assert.True(GameDataManager.Instance.UseHeart());
			long started = GameDataManager.Instance.getUseHeartTime();
			Assert.True(started > 0);
			GameDataManager.Instance.HeartCount = 0;
			Assert.False(GameDataManager.Instance.UseHeart());
			// With no hearts UseHeart fails and leaves the charge clock unchanged.
			Assert.Equal(started, GameDataManager.Instance.getUseHeartTime());
		}

		[Theory]
		[InlineData(GamePlayMode.StroyMode, "4|1|0|1|60|2|1|3|1|1|0|0|20", 60, 3)]
		[InlineData(GamePlayMode.StroyCaveMode, "4|1|0|1|60|2|1|3|1|1|0|0|20", 80, 3)]
		[InlineData(GamePlayMode.StroyMode, "4|1|0|1|60", 0, 0)]
		public void MapInfoLineSetsTheStage(GamePlayMode mode, string line, int playTime, int maxGames)
		{
			Play.Start(server: false);
			// A fresh GameMapInfo keeps values left by earlier setup out of the parse result.
			GameDataManager.Instance.GameMapInfo = new GameMapInfo();
			GameDataManager.Instance.GamePlayMode = mode;
			GameDataManager.Instance.SetMapInfoData(line);
			GameMapInfo info = GameDataManager.Instance.GameMapInfo;
			Assert.Equal(playTime, info.PlayTime);
			// The same line gives play time 60 in story mode and 80 in cave mode. The five-field
			// line leaves everything at zero, even the 60 in its fifth field, so a short line is
			// not parsed.
			Assert.Equal(maxGames, info.MaxGameCnt);
			Assert.Equal(maxGames > 0, info.IsGlassOn && info.BossMode == 1 && info.MissionType == MissionType.Dia && info.TotalCount == 20);
		}
	}
}
