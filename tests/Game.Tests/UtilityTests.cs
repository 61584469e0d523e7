/*
 * Calls the game's static helpers directly with fixed inputs and expected outputs, grouped by
 * class. The groups cover arithmetic on decimal strings, joining Korean jamo, time text and dates,
 * encryption round trips, a running sum and colour builders. Only TimeRemain and TimeNowAndDates
 * depend on the clock, and they compare against the current time with a small tolerance.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The utility classes, called directly and grouped by class; csMoneyUtil, csHangleMix and csSecurityUtils have no caller in this version.</summary>
	public class UtilityTests
	{
		// csMoneyUtil: decimal strings of any length.
		[Theory]
		[InlineData("5", "12345", "12350")]
		[InlineData("999", "1", "1000")]
		public void MoneyPlus(string a, string b, string sum) => Assert.Equal(sum, csMoneyUtil.PlusMoney(a, b));

		/// <summary>
		/// "1" minus "100" gives "-99", so results may be negative, and equal inputs give "0".
		/// </summary>
		[Theory]
		[InlineData("100", "1", "99")]
		[InlineData("1", "100", "-99")]
		[InlineData("42", "42", "0")]
		public void MoneyMinus(string a, string b, string diff) => Assert.Equal(diff, csMoneyUtil.MinusMoney(a, b));

		[Theory]
		[InlineData("999", "99", "98901")]
		[InlineData("10", "0", "0")]
		public void MoneyMultiply(string a, string b, string product) => Assert.Equal(product, csMoneyUtil.MultiplyMoney(a, b));

		/// <summary>
		/// "3" against "50" gives -1, so the strings are compared by numeric value, not character
		/// by character.
		/// </summary>
		[Theory]
		[InlineData("5", "3", 1)]
		[InlineData("3", "50", -1)]
		[InlineData("7", "7", 0)]
		public void MoneyCompare(string a, string b, int order) => Assert.Equal(order, csMoneyUtil.CompareMoney(a, b));

		/// <summary>
		/// An empty string formats as "0".
		/// </summary>
		[Theory]
		[InlineData("123456", "123,456")]
		[InlineData("-1234", "-1,234")]
		[InlineData("", "0")]
		public void MoneyNumberFormat(string money, string shown) => Assert.Equal(shown, csMoneyUtil.GetNumberFormat(money));

		/// <summary>
		/// Leading zeros are dropped, but an all-zero string keeps a single 0.
		/// </summary>
		[Theory]
		[InlineData("00120", "120")]
		[InlineData("000", "0")]
		public void MoneyRemoveZero(string money, string left) => Assert.Equal(left, csMoneyUtil.RemoveZeroNum(money));

		// csHangleMix: separate jamo joined into syllables.
		[Theory]
		[InlineData("ㅎㅏㄴㄱㅡㄹ", "한글")]
		[InlineData("ㄱㅗㅏㅇㄷㅏㄹㄱ", "광닭")]
		[InlineData("ㄱㅏㄴㅏ a", "가나 a")]
		[InlineData("ㄱㅏㅏ", "가ㅏ")]
		[InlineData("ㄱㅏㄴㅋㅋ", "간ㅋㅋ")]
		[InlineData("ㄱㅗㅏㄴㅋㅋ", "관ㅋㅋ")]
		public void HangleMix(string jamo, string text) => Assert.Equal(text, csHangleMix.GetHangleMix(jamo));

		// csTimeUtil
		[Theory]
		[InlineData(7200, "2 시간")]
		[InlineData(3 * 86400, "3 일")]
		[InlineData(-5, "1 초")]
		public void TimeStr(int seconds, string text) => Assert.Equal(text, csTimeUtil.GetStrTime(seconds));

		[Theory]
		[InlineData(2 * 86400 + 100, "2 Day")]
		[InlineData(3 * 3600 + 5 * 60 + 30, "3 Hor 5 Min")]
		[InlineData(-10, "Time Over")]
		public void TimeRemain(int fromNow, string text)
		{
			// End times are Unix seconds passed as a string; 3h 5m 30s shows as "3 Hor 5 Min", 2
			// days and 100 s as "2 Day", and a past time as Time Over.
			long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + fromNow;
			Assert.Equal(text, csTimeUtil.GetRemainTime(end.ToString()));
		}

		[Fact]
		public void TimeNowAndDates()
		{
			// GetCurrentTime is Unix seconds in UTC, while NowYMD and GetTimeYMD use local time.
			Assert.InRange(csTimeUtil.GetCurrentTime() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -1, 1);
			Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), csTimeUtil.NowYMD());
			Assert.InRange((DateTime.Now - DateTime.Parse(csTimeUtil.GetTimeYMD())).TotalSeconds, -1, 2);
		}

		// csSecurityUtils
		[Theory]
		[InlineData("{\"id\":\"한글\"}")]
		public void SecurityRoundTrip(string text)
		{
			// The Korean text checks that non-ASCII characters survive encryption and decryption.
			string sealedText = csSecurityUtils.Encrypt(text);
			Assert.NotEqual(text, sealedText);
			Assert.Equal(text, csSecurityUtils.Decrypt(sealedText));
		}

		// csMath: getAllSum adds start, start+1, ... start+cnt (CardManager's draw order rests on it).
		[Theory]
		[InlineData(1, 3, 10)]
		public void MathAllSum(int start, int cnt, int sum) => Assert.Equal(sum, csMath.getAllSum(start, cnt));

		// csColors
		[Fact]
		public void Colors()
		{
			// setColor takes floats from 0 to 1 with alpha 1 by default; the RGB forms divide
			// bytes by 255, so alpha 51 becomes 0.2, and the hex forms read 0xRRGGBB and
			// 0xRRGGBBAA.
			Assert.Equal(new Color(1, 0, 0, 1), csColors.setColor(1, 0, 0));
			Assert.Equal(new Color(0, 1, 0, 0), csColors.setColor(0, 1, 0, 0));
			Assert.Equal(new Color(1, 128 / 255f, 0, 1), csColors.setColorRGB(255, 128, 0));
			Assert.Equal(new Color(1, 128 / 255f, 0, 0.2f), csColors.setColorRGBA(255, 128, 0, 51));
			Assert.Equal(new Color(1, 128 / 255f, 0, 1), csColors.setColorHexRGB(0xFF8000));
			Assert.Equal(new Color(1, 128 / 255f, 0, 0.2f), csColors.setColorHexRGBA(0xFF800033));
		}
	}
}
