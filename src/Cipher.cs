/*
 * Hides integer scores in strings. CipherInt writes a random key letter, then five characters per
 * decimal digit, and only the slot at the key's index holds the real digit. DecipherInt finds the
 * key from the first character and reads every fifth character after it.
 */
using UnityEngine;

public class Cipher : MonoBehaviour
{
	// used to cipher scores
	static readonly string[] keys_int = new string[5] { "A0123456789", "B0123456789", "C0123456789", "D0123456789", "E0123456789" }; // numbers

	//implies 11len, 1 and 10 numbers
	public static int DecipherInt (string param)
	{
		if (param.Length < 6) {
			return 0;
		}
		int result = 0;
		int template = -1;
		for (int i = 0; i < keys_int.Length; ++i) {
			if (param [0] == keys_int [i] [0]) {
				template = i;
				break;
			}
		}
		if (template == -1) {
			return 0;
		}
		string deciphered = string.Empty;
		// With key index 1, characters 2, 7, 12 and so on are read; for 42 the cipher has 11
		// characters and yields "42".
		for (int i = 1 + template; i < param.Length; i += 5) {
			deciphered += param [i];
		}
		string digits = string.Empty;
		for (int i = 0; i < deciphered.Length; ++i) {
			int digit = -1;
			// Starting at 1 skips the key letter, so a match at index j means digit j-1; any other
			// character makes the result 0.
			for (int j = 1; j < keys_int [template].Length; ++j) {
				if (keys_int [template] [j] == deciphered [i]) {
					digit = j - 1;
					break;
				}
			}
			if (digit == -1) {
				return 0;
			}
			digits += digit.ToString ();
		}
		int.TryParse (digits, out result);
		return result;
	}

	// too long to use random...
	public static string CipherInt (int param)
	{
		int template = UnityEngine.Random.Range (0, keys_int.Length);
		string result = keys_int [template] [0].ToString ();
		string paramloc = param.ToString ();
		for (int i = 0; i < paramloc.Length; ++i) {
			int digit = int.Parse (paramloc [i].ToString ());
			for (int j = 0; j < keys_int.Length; j++) {
				if (j == template) {
					result += keys_int [template] [digit + 1];
				} else {
					result += keys_int [UnityEngine.Random.Range (0, keys_int.Length)] [UnityEngine.Random.Range (0, 11)];
				}
			}
		}
		return result;
	}
}
