using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The game's link to its score server, and the MD5 used to check the saved vote total.
/// </summary>
public static class WebDB {
	public static string sendScoreURL = "http://game.sample-host.example/pr/send_score.php?";

	/// <summary>
	/// Lowercase hex MD5 of the string's UTF-8 bytes.
	/// </summary>
	public static string Md5Sum(string strToEncrypt) {
		byte[] bytes = Encoding.UTF8.GetBytes(strToEncrypt);
		MD5 md5 = MD5.Create();
		byte[] hashBytes = md5.ComputeHash(bytes);

		string hashString = string.Empty;
		for (int i = 0; i < hashBytes.Length; i++) {
			hashString += hashBytes[i].ToString("x2");
		}
		return hashString;
	}

	/// <summary>
	/// Sends the finished run, with the player's Facebook ID, as a GET to sendScoreURL. The server
	/// keeps the best distance, and records a challenge when challengee is set and a response when
	/// challengeResponse is set.
	/// </summary>
	public static void SendScore(int character, int votes, int distance, int hat, string death, int headStarts,
	                             int superHeadStarts, int doubleVotes, int magnetBoots, int tripleShields, int doubleJumps,
	                             int revives, int seconds, int totalGames, bool doubled, string challengee, string challengeResponse) {
		string post_url = sendScoreURL + "f=" + WWW.EscapeURL(SaveData.GetFacebookID())
			+ "&character=" + character
			+ "&votes=" + votes
			+ "&distance=" + distance
			+ "&hat=" + hat
			+ "&death=" + WWW.EscapeURL(death)
			+ "&headStarts=" + headStarts
			+ "&superHeadStarts=" + superHeadStarts
			+ "&doubleVotes=" + doubleVotes
			+ "&magnetBoots=" + magnetBoots
			+ "&tripleShields=" + tripleShields
			+ "&doubleJumps=" + doubleJumps
			+ "&revives=" + revives
			+ "&seconds=" + seconds
			+ "&totalGames=" + totalGames
			+ "&doubled=" + (doubled ? 1 : 0)
			+ "&challengee=" + WWW.EscapeURL(challengee)
			+ "&challengeResponse=" + WWW.EscapeURL(challengeResponse);
		Debug.Log(post_url);

		// The request is under way once created; the FacebookHelper, kept across scenes, waits on it
		// to report a failure.
		WWW db_post = new WWW(post_url);
		if (FacebookHelper.Instance != null) {
			FacebookHelper.Instance.StartCoroutine(WaitForScorePost(db_post));
		}
	}

	static IEnumerator WaitForScorePost(WWW db_post) {
		yield return db_post;

		if (db_post.error != null) {
			Debug.LogError("There was an error sending the score: " + db_post.error);
		}
	}
}
