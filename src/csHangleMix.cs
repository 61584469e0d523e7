/*
 * Composes a string of separate Hangul jamo into precomposed syllables and copies all other
 * characters unchanged. The three tables are ordered as initial, medial and final indexes in the
 * Unicode syllable formula. The main loop looks ahead up to five characters, with GetChar padding
 * past the end with spaces, so it can merge compound vowels and finals and decide whether a
 * consonant closes this syllable or starts the next.
 */
using UnityEngine;

public class csHangleMix
{
	private static char [] strCho = { 'ㄱ' , 'ㄲ' , 'ㄴ' , 'ㄷ' , 'ㄸ' , 'ㄹ' , 'ㅁ' , 'ㅂ' , 'ㅃ' , 
        									'ㅅ' , 'ㅆ' , 'ㅇ' , 'ㅈ' , 'ㅉ' , 'ㅊ' , 'ㅋ' , 'ㅌ' , 'ㅍ' , 'ㅎ' };

	private static char [] strJung = { 'ㅏ' , 'ㅐ' , 'ㅑ' , 'ㅒ' , 'ㅓ' , 'ㅔ' , 'ㅕ' , 'ㅖ' , 'ㅗ' , 
        									'ㅘ' , 'ㅙ' , 'ㅚ' , 'ㅛ' , 'ㅜ' , 'ㅝ' , 'ㅞ' , 'ㅟ' , 'ㅠ' , 'ㅡ' , 'ㅢ' , 'ㅣ' };

	/// <summary>
	/// Index 0 is a space meaning "no final"; ㄸ, ㅃ and ㅉ are absent, so they are never taken as
	/// finals.
	/// </summary>
	private static char [] strJong = { ' ' , 'ㄱ' , 'ㄲ' , 'ㄳ' , 'ㄴ' , 'ㄵ' , 'ㄶ' , 'ㄷ' , 'ㄹ' , 
													'ㄺ' , 'ㄻ' , 'ㄼ' , 'ㄽ' , 'ㄾ' , 'ㄿ' , 'ㅀ' , 'ㅁ' , 'ㅂ' , 'ㅄ' , 'ㅅ' , 
													'ㅆ' , 'ㅇ' , 'ㅈ' , 'ㅊ' , 'ㅋ' , 'ㅌ' , 'ㅍ' , 'ㅎ' };

	/// <summary>
	/// 한글 조합형
	/// </summary>
	public static string GetHangleMix(string str) {
		string output = string.Empty;

		for(int inx=0; inx<str.Length; inx++) {
			int valCho = -1;
			int valJung = -1;
			int valJong = 0;

			char ch = ' ';
			char ch1 = ' ';
			char ch2 = ' ';
			// esc counts the characters consumed after the initial consonant; the loop skips them
			// afterwards.
			int esc = 0;

			char in_ch = GetChar(str, inx);
			char in_ch1 = GetChar(str, inx+1);
			char in_ch2 = GetChar(str, inx+2);
			char in_ch3 = GetChar(str, inx+3);
			char in_ch4 = GetChar(str, inx+4);
			char in_ch5 = GetChar(str, inx+5);

			ch = in_ch;

			if(isCheckCho(ch) >= 0) {
				if(isCheckJung(in_ch1) >= 0) {
					// MergeJung returns its first argument when the pair does not combine, so the
					// inequality tests whether a compound vowel such as ㅗ+ㅏ→ㅘ exists.
					if(isCheckJung(in_ch2) >= 0 && MergeJung(in_ch1, in_ch2) != in_ch1) {
						ch1 = MergeJung(in_ch1, in_ch2);
						esc += 2;
					} else {
						ch1 = in_ch1;
						esc ++;
					}

					if(esc == 2) {
						// A consonant becomes the final only if no vowel follows it; otherwise it
						// is left to start the next syllable. The > 0 test rejects the space at
						// index 0.
						if(isCheckJong(in_ch3) > 0 && isCheckJung(in_ch4) < 0) {
							if(isCheckJong(in_ch4) > 0 && isCheckJung(in_ch5) < 0 && MergeJong(in_ch3, in_ch4) != in_ch3) {
								ch2 = MergeJong(in_ch3, in_ch4);
								esc += 2;
							} else {
								ch2 = in_ch3;
								esc ++;
							}
						}
					} else {
						if(isCheckJong(in_ch2) > 0 && isCheckJung(in_ch3) < 0) {
							if(isCheckJong(in_ch3) > 0 && isCheckJung(in_ch4) < 0 && MergeJong(in_ch2, in_ch3) != in_ch2) {
								ch2 = MergeJong(in_ch2, in_ch3);
								esc += 2;
							} else {
								ch2 = in_ch2;
								esc ++;
							}
						}
					}

					valCho = isCheckCho(ch);
					valJung = isCheckJung(ch1);
					valJong = isCheckJong(ch2);

					// Unicode syllable formula, e.g. "ㄱㅏㄴ": cho 0, jung 0, jong 4 gives 0xAC00 +
					// 4, the syllable 간, and esc is 2.
					int merge = ((valCho * 588) + (valJung * 28 + valJong)) + 0xAC00;
					char r = System.Convert.ToChar(merge);
					output += r;

					// Combined with the loop's own increment, this moves inx to the first
					// unconsumed character.
					inx += esc;
				} else {
					output += ch;
				}
			} else {
				output += ch;
			}
		}

		return output;
	}

	private static char GetChar(string str, int idx) {
		// Reads past the end return a space, which matches no initial or medial and only the "no
		// final" slot.
		if(str.Length <= idx) return ' ';
		return str[idx];
	}

	private static int isCheckCho(char str) {
		for(int inx=0; inx<strCho.Length; inx++) {
			if(str == strCho[inx]) {
				return inx;
			}
		}

		return -1;
	}

	private static int isCheckJung(char str) {
		for(int inx=0; inx<strJung.Length; inx++) {
			if(str == strJung[inx]) {
				return inx;
			}
		}

		return -1;
	}

	private static int isCheckJong(char str) {
		for(int inx=0; inx<strJong.Length; inx++) {
			if(str == strJong[inx]) {
				return inx;
			}
		}

		return -1;
	}

	private static char MergeJung(char ch1, char ch2) {
		if(ch1 == 'ㅗ') {
			if(ch2 == 'ㅏ') {
				return 'ㅘ';
			} else if(ch2 == 'ㅐ') {
				return 'ㅙ';
			} else if(ch2 == 'ㅣ') {
				return 'ㅚ';
			}
		} else if(ch1 == 'ㅜ') {
			if(ch2 == 'ㅓ') {
				return 'ㅝ';
			} else if(ch2 == 'ㅔ') {
				return 'ㅞ';
			} else if(ch2 == 'ㅣ') {
				return 'ㅟ';
			}
		} else if(ch1 == 'ㅡ') {
			if(ch2 == 'ㅣ') {
				return 'ㅢ';
			}
		}

		// Returning ch1 unchanged tells the caller that no compound exists.
		return ch1;
	}

	private static char MergeJong(char ch1, char ch2) {

		if(ch1 == 'ㄱ') {
			if(ch2 == 'ㄱ') {
				return 'ㄲ';
			} else if(ch2 == 'ㅅ') {
				return 'ㄳ';
			}
		} else if(ch1 == 'ㄴ') {
			if(ch2 == 'ㅈ') {
				return 'ㄵ';
			} else if(ch2 == 'ㅎ') {
				return 'ㄶ';
			}
		} else if(ch1 == 'ㄹ') {
			if(ch2 == 'ㄱ') {
				return 'ㄺ';
			} else if(ch2 == 'ㅁ') {
				return 'ㄻ';
			} else if(ch2 == 'ㅂ') {
				return 'ㄼ';
			} else if(ch2 == 'ㅅ') {
				return 'ㄽ';
			} else if(ch2 == 'ㅌ') {
				return 'ㄾ';
			} else if(ch2 == 'ㅍ') {
				return 'ㄿ';
			} else if(ch2 == 'ㅎ') {
				return 'ㅀ';
			}
		} else if(ch1 == 'ㅂ') {
			if(ch2 == 'ㅅ') {
				return 'ㅄ';
			}
		} else if(ch1 == 'ㅅ') {
			if(ch2 == 'ㅅ') {
				return 'ㅆ';
			}
		}

		return ch1;
	}
}
