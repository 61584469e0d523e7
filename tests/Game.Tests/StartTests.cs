/*
 * Checks that the game starts on Logo and reaches the HalloweenMain title within 3 seconds, and
 * that a booster option saved in prefs sets Time.timeScale after a restart.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void LogoLeadsToTheTitleScreen()
		{
			Play.Start();
			Assert.Equal("Logo", StandIn.ActiveSceneName);
			StandIn.Run(3f);
			string screen = Play.Show();
			Assert.Contains("scene: HalloweenMain", screen);
			Assert.Contains("textVersion: 1.0.0", screen);
		}

		[Theory]
		[InlineData(7, 1f)]
		public void BoosterOptionSetsTheGameSpeed(int booster, float timeScale)
		{
			Play.Start();
			csPlayerPrefs.SetOptionBooster(booster);
			Play.Restart();
			Assert.Equal(timeScale, Time.timeScale);
		}
	}
}
