/*
 * Starts the game from the logo and checks the title scene. It covers first-run sign-up through
 * the server, behaviour without a server, how failed replies reach their target, the Start button,
 * the Android back key, the title music and the text tables. ToTitle waits out the logo, then
 * steps frame by frame until the sign-up's touch lock appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TitleTests
	{
		static void ToTitle()
		{
			// 4.4 seconds bring up the title; the loop then waits at most 30 more frames for the
			// touch lock, so it ends even if the lock never turns on.
			StandIn.Run(4.4f);
			int frames = 0;
			while (!PopupManager.Instance.IsTouchLock && frames++ < 30) StandIn.Step();
		}

		[Fact]
		public void TitleSignsUpANewUserThenShowsTheButtons()
		{
			Play.Start();
			ToTitle();
			Assert.Contains("popup: ProgressPopup", Play.Show());
			StandIn.Run(1f);

			string screen = Play.Show();
			Assert.DoesNotContain("ProgressPopup", screen);
			Assert.Contains("shown MainController.objButtons", screen);
			Assert.DoesNotContain("objButtonTest", screen);
			Assert.StartsWith("Player", GameDataManager.Instance.UserNick);
			Assert.Equal(2, GameDataManager.Instance.MailCount);
			Assert.Equal(GamePlayMode.StroyMode, GameDataManager.Instance.GamePlayMode);

			string id = GameDataManager.Instance.UserId;
			// A restart reuses the saved id instead of signing up again.
			Play.Restart();
			StandIn.Run(6f);
			Assert.Equal(id, GameDataManager.Instance.UserId);
			Assert.Contains("shown MainController.objButtons", Play.Show());
		}

		[Fact]
		public void WithoutTheServerTheButtonsStillShow()
		{
			Play.Start(server: false);
			StandIn.Run(6f);
			Assert.Contains("shown MainController.objButtons", Play.Show());
			Assert.False(PopupManager.Instance.IsTouchLock);
			// Without a server no user id is stored and the touch lock is released.
			Assert.True(string.IsNullOrEmpty(GameDataManager.Instance.UserId));
		}

		[Fact]
		public void AFailedReplyReachesRecvFail()
		{
			Play.Start();
			StandIn.Run(6f);
			GameObject target = new GameObject("target");
			Receiver receiver = target.AddComponent<Receiver>();
			csNetworkManager.Instance.Request(RequestType._ver, target);
			// Feeding Parser a reply whose cd is 3 sends the failure to the target passed to
			// Request, which receives "Error" under the error key.
			csNetworkManager.Instance.Parser("{\"cd\":3,\"enc\":0,\"data\":{}}");
			Assert.Equal("Error", receiver.error);
		}

		public class Receiver : MonoBehaviour
		{
			public string error;

			/// <summary>
			/// Keeps the error text so the test can read it after Parser returns.
			/// </summary>
			public void RecvFail(Dictionary<string, object> dic)
			{
				error = (string)dic["error"];
			}
		}

		[Fact]
		public void StartGameOpensTheMapInStoryMode()
		{
			Play.Start();
			StandIn.Run(6f);
			// The mode is set to Halloween first, so the assert shows that Start resets it to
			// story mode.
			GameDataManager.Instance.GamePlayMode = GamePlayMode.HalloweenMode;
			Play.Command("click BtnStartGame");
			StandIn.Step();
			Assert.Equal("Menu", StandIn.ActiveSceneName);
			Assert.Equal(GamePlayMode.StroyMode, GameDataManager.Instance.GamePlayMode);
		}

		[Fact]
		public void BackKeyOnAndroidAsksBeforeQuitting()
		{
			Play.Start(platform: "Android");
			StandIn.Run(6f);
			Play.Command("key Escape");
			Assert.Contains("textContent: " + TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_10), Play.Show());
			Play.Command("click OnClickBtnCancel");
			Assert.DoesNotContain("ConfirmPopup", Play.Show());
			Assert.False(StandIn.QuitRequested);

			Play.Command("key Escape");
			Play.Command("click OnClickBtnOk");
			Assert.True(StandIn.QuitRequested);
		}

		[Fact]
		public void TheTitleMusicPlays()
		{
			Play.Start();
			StandIn.Run(3f);
			Assert.Equal(SoundBType.PS_BGM_01, SoundManager.Instance.BgmType);
			Assert.True(SoundManager.Instance.GetComponent<AudioSource>().isPlaying);
			SoundManager.Instance.Stop();
			// Stop clears the track, which BgmType then reports as PS_BGM_MAX.
			Assert.Equal(SoundBType.PS_BGM_MAX, SoundManager.Instance.BgmType);
		}

		[Fact]
		public void EveryTextTheGameAsksForIsInTheTable()
		{
			Play.Start();
			foreach (TextTypeEnum type in Enum.GetValues(typeof(TextTypeEnum)))
			{
				// GetText returning the enum name is taken as the sign of a missing entry, so
				// every value must have real text.
				Assert.True(type.ToString() != TextManager.Instance.GetText(type), type.ToString());
			}
			foreach (ConfirmTypeEnum type in Enum.GetValues(typeof(ConfirmTypeEnum)))
			{
				Assert.NotEqual(type.ToString(), TextManager.Instance.GetConfirm(type));
			}
		}
	}
}
