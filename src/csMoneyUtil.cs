/*
 * Arbitrary-length decimal arithmetic and formatting on digit strings. Every method uses the
 * shared static strArray as a scratch buffer. Callers must finish reading the buffer before
 * calling another method, as MultiplyMoney does by building cVal before it calls PlusMoney. Digits
 * are read as char minus 48, the code of '0'.
 */
using UnityEngine;
using System.Collections;

public class csMoneyUtil
{
	private static ArrayList strArray = new ArrayList();

	public static int CompareMoney(string pMoney, string cMoney) {
		string diff = MinusMoney(pMoney, cMoney);
		// MinusMoney strips leading zeros, so a leading '0' appears only when the result is
		// exactly "0", which means the values are equal.
		if(diff[0] == '0') return 0;
		else if(diff[0] == '-') return -1;
		return 1;
	}

	public static string MultiplyMoney(string money, string multiply) {
		string r_val = "0";

		for(int i=0; i<multiply.Length; i++) {
			int carry = 0;

			strArray.Clear();
			if(i > 0) {
				// These zeros are inserted first, and the digits are inserted in front of them, so
				// they end up on the right and shift this partial product by 10^i.
				for(int k=0; k<i; k++) {
					strArray.Insert(0, "0");
				}
			}

			int multiVal = multiply[multiply.Length-(1+i)] - 48;
			for(int j=money.Length-1; j>=0; j--) {
				int moneyVal = money[j] - 48;
				int val = (moneyVal * multiVal) + carry;
				carry = val /10;

				strArray.Insert(0, string.Format("{0}", (val % 10)));
			}
			if(carry > 0) {
				strArray.Insert(0, string.Format("{0}", carry));
			}

			string cVal = string.Empty;
			for(int o=0; o<strArray.Count; o++) {
				cVal += strArray[o];
			}
			// Example: "12" × "34" gives 48, then 36 with one zero appended, 360, for a total of
			// 408.
			r_val = PlusMoney(r_val, cVal);
		}

		return RemoveZeroNum(r_val);
	}

	public static string PlusMoney(string uMoney, string money) {

		int max = uMoney.Length;
		if(money.Length > max) {
			max = money.Length;
		}
		
		string userMoney = ZeroFullMoney(uMoney, max);
		// Padding runs ZeroFullMoney, which clears strArray, so it must finish before the clear
		// below. Longer inputs are never truncated.
		string calMoney = ZeroFullMoney(money, max);
		
		strArray.Clear();
		int carry = 0;
		for(int i=max-1; i>=0; i--) {
			int umoney = userMoney[i] - 48;
			int cmoney = calMoney[i] - 48;

			int val = umoney + cmoney + carry;
			carry = val / 10;
			strArray.Insert(0, string.Format("{0}", (val % 10)));
		}

		if(carry > 0) {
			strArray.Insert(0, string.Format("{0}", carry));
		}

		string r_val = string.Empty;
		for(int i=0; i<strArray.Count; i++) {
			r_val += strArray[i];
		}

		// Leading zeros from padded inputs are kept; MultiplyMoney removes them with
		// RemoveZeroNum.
		return r_val;
	}

	public static string MinusMoney(string uMoney, string money) {
		bool isMinus = false;
		
		int max = uMoney.Length;
		if(money.Length > max) {
			max = money.Length;
		}
		
		string userMoney = ZeroFullMoney(uMoney, max);
		string calMoney = ZeroFullMoney(money, max);
		
		strArray.Clear();
		int borrow = 0;
		for(int i=max-1; i>=0; i--) {
			int umoney = (userMoney[i] - 48) - borrow;
			int cmoney = calMoney[i] - 48;
			
			int val = 0;
			if(umoney >= cmoney) {
				val = umoney - cmoney;
				borrow = 0;
			} else {
				val = umoney + 10 - cmoney;
				borrow = 1;
			}
			strArray.Insert(0, string.Format("{0}", val));
		}

		// A borrow left after the top digit means uMoney < money, so the subtraction is redone as
		// money − uMoney and flagged negative. For example, "5" − "12" becomes 12 − 05 = "07",
		// which is returned as "-7".
		if(borrow > 0) {
			strArray.Clear();
			
			borrow = 0;
			for(int i=max-1; i>=0; i--) {
				int umoney = (calMoney[i] - 48) - borrow;
				int cmoney = userMoney[i] - 48;
				
				int val = 0;
				if(umoney >= cmoney) {
					val = umoney - cmoney;
					borrow = 0;
				} else {
					val = umoney + 10 - cmoney;
					borrow = 1;
				}
				strArray.Insert(0, string.Format("{0}", val));
			}
			isMinus = true;
		}

		string r_val = string.Empty;
		bool isMake = false;
		for(int i=0; i<strArray.Count; i++) {
			if(strArray[i].Equals("0")) {
				if(isMake) {
					r_val += strArray[i];
				}
			} else {
				isMake = true;
				r_val += strArray[i];
			}
		}

		// An all-zero result leaves r_val empty, so it becomes "0" with no sign.
		if(r_val == null || r_val.Length == 0) {
			r_val = "0";
		} else {
			if(isMinus) {
				r_val = "-" + r_val;
			}
		}

		return r_val;
	}

	public static string GetNumberFormat(string money) {
	
		if(money == null || money.Length == 0) {
			money = "0";
		}

		bool isMinus = false;
		if(money[0] == '-') {
			isMinus = true;
		}

		string tmp;
		if(isMinus == true) {
			tmp = money.Substring(1);
		} else {
			tmp = money;
		}

		strArray.Clear();
	
		if(tmp.Length > 3) {
			// Digits are grouped from the right in steps of 3, e.g. "1234567" takes "567", then
			// "234", then the remaining "1", giving "1,234,567". For a length of 6, the final step
			// inserts an empty prefix.
			for(int i=tmp.Length-3; i>=0; i-=3) {
				strArray.Insert(0, tmp.Substring(i, 3));
				if(i > 0) strArray.Insert(0, ",");
				if(i < 3) {
					strArray.Insert(0, tmp.Substring(0, i));
					break;
				}
			}
		} else {
			strArray.Add(tmp);
		}

		string r_val = string.Empty;
		for(int i=0; i<strArray.Count; i++) {
			r_val += strArray[i];
		}
		
		if(isMinus) {
			r_val = "-" + r_val;
		}
		
		return r_val;
	}

	private static string ZeroFullMoney(string money, int len) {
		strArray.Clear();

		for(int i=money.Length; i<len; i++) {
			strArray.Add("0");
		}
		strArray.Add(money);

		string tmp = string.Empty;
		for(int i=0; i<strArray.Count; i++) {
			tmp += strArray[i];
		}
		return tmp;
	}

	public static string RemoveZeroNum(string money) {
		int cnt = 0;
		for(int i=0; i<money.Length; i++) {
			if(money[i] == '0') {
				// cnt ends on the first non-zero digit, so "0045" gives "45". An all-zero input
				// stops on the last index, so "000" gives "0".
				cnt = i;
			} else {
				cnt = i;
				break;
			}
		}
		return money.Substring(cnt);
	}
}
