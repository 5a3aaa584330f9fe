/*
 * Keeps friend and challenge data in static lists shared by the whole game. Initialize creates the
 * lists. The add methods warn and do nothing until it has run. Each friend is stored twice: once
 * in a list re-sorted by name on every add, and once in a list that is re-sorted by score only
 * when a score is set. Index-based getters read one list or the other. Two strings hold the
 * pending outgoing challenge and the challenge being answered. IsChallengeActive is true while
 * either string is non-empty.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static friend and challenge store. Initialize must run first, since the getters use the lists
/// without checking.
/// </summary>
public class FacebookFriends : MonoBehaviour 
{
	/// <summary>
	/// Set only by Initialize. ClearFriendList, GetFriendCount and the add methods test it.
	/// </summary>
	private static bool initialized = false;
	private static List<FBFriend> friends = null;
	/// <summary>
	/// Holds separate FBFriend objects for the same ids, so its order and scores are kept apart
	/// from the name-sorted list.
	/// </summary>
	private static List<FBFriend> friendsByScore = null;
	public static List<FBChallenge> sentChallenges = null;
	public static List<FBChallenge> receivedChallenges = null;
	public static List<FBChallenge> respondedChallenges = null;

	public static string previousChallengeResponse = string.Empty;
	public static string previousChallengeID = string.Empty;
	/// <summary>
	/// An empty string means no outgoing challenge is pending.
	/// </summary>
	private static string currentChallengee = string.Empty;
	private static string challengeResponse = string.Empty;
	/// <summary>
	/// Stays -1 until SetMyHighScore is called.
	/// </summary>
	public static int m_MyHighScore = -1;


	public class FBFriend
	{
		public string FBID;
		public string FBName;
		public int BestDistance;
		
		public FBFriend(string id, string name)
		{
			FBID = id;
			FBName = name;
			// -1 means no score has been set for this friend.
			BestDistance = -1;
		}
		
		public void SetScore(int score)
		{
			BestDistance = score;
		}
	}
	
	public class FBChallenge
	{
		public string ChallengeID;
		public string ChallengerFBID;
		public string AgainstFBID;
		
		public int ChallengerDistance;
		public int ChallengerVotes;
		
		public int AgainstDistance;
		public int AgainstVotes;
		
		/// <summary>
		/// With this overload the Against fields keep their default of 0.
		/// </summary>
		public FBChallenge(string id, string challengerFBID, string againstFBID, int challengerDistance, int challengerVotes)
		{
			ChallengeID = id;
			ChallengerFBID = challengerFBID;
			AgainstFBID = againstFBID;
			ChallengerDistance = challengerDistance;
			ChallengerVotes = challengerVotes;
			
		}
		
		public FBChallenge(string id, string challengerFBID, string againstFBID, int challengerDistance, int challengerVotes, 
		                   int againstDistance, int againstVotes)
		{
			ChallengeID = id;
			ChallengerFBID = challengerFBID;
			AgainstFBID = againstFBID;
			
			ChallengerDistance = challengerDistance;
			ChallengerVotes = challengerVotes;
			
			AgainstDistance = againstDistance;
			AgainstVotes = againstVotes;
		}
	}
	
	public static void Initialize()
	{
		friends = new List<FBFriend>();
		friendsByScore = new List<FBFriend>();
		sentChallenges = new List<FBChallenge>();
		receivedChallenges = new List<FBChallenge>();
		respondedChallenges = new List<FBChallenge>();
		
		initialized = true;
	}
	
	public static void ClearFriendList()
	{
		// Nothing to clear before the first friend list was read (a login that has not succeeded).
		if(!initialized)
			return;
		
		friends.Clear();
		friendsByScore.Clear();
	}
	
	public static void AddFriendEntry(string id, string name)
	{
		if(!initialized)
		{
			Debug.LogWarning("FacebookFriends not Initialized");
			return;
		}
		
		// The name list is re-sorted with String.Compare after every add, so an index can point to
		// a different friend after the next add. Adding "Bo" and then "Al" gives [Al, Bo].
		friends.Add(new FBFriend(id,name));
		friends.Sort(delegate(FBFriend x, FBFriend y)
   		{
    		return String.Compare(x.FBName,y.FBName);
   		});
		
		// Appended in arrival order. This list is only ordered by score when SetFriendScoreByID
		// runs.
		friendsByScore.Add(new FBFriend(id,name));
	}
	
	public static int GetFriendCount()
	{
		if(!initialized)
			return -1;
		
		// Returns -1 before Initialize, to tell that case apart from an empty list.
		return friends.Count;		
	}
	
	/// <summary>
	/// The index refers to score order, not name order. Before Initialize the list is null and this
	/// throws.
	/// </summary>
	public static string GetFriendIDSortedScore(int index)
	{
		return friendsByScore[index].FBID;
	}
	
	public static string GetFriendNameSortedScore(int index)
	{
		return friendsByScore[index].FBName;
	}
	
	public static int GetFriendScoreSortedScore(int index)
	{
		return friendsByScore[index].BestDistance;
	}
	
	public static string GetFriendID(int index)
	{
		return friends[index].FBID;
	}
	
	public static string GetFriendName(int index)
	{
		return friends[index].FBName;
	}
	
	public static int GetFriendScore(int index)
	{
		return friends[index].BestDistance;
	}
	
	/// <summary>
	/// Changes only the name-sorted entry. The score list is neither updated nor re-sorted.
	/// </summary>
	public static void TEMPSetFriendScoreByIndex(int index, int score)
	{
		friends[index].SetScore(score);
	}
	
	public static void SetFriendScoreByID(string id, int score)
	{
		// One loop covers both lists using friends.Count. This relies on AddFriendEntry adding to
		// both lists, which keeps their lengths equal. The two lists are in different orders, so
		// each is matched separately, and every entry with a duplicate id is updated.
		for(int i = 0; i < friends.Count; i++)
		{
			if(friends[i].FBID == id)
			{
				friends[i].SetScore(score);
			}
			
			if(friendsByScore[i].FBID == id)
			{
				friendsByScore[i].SetScore(score);
			}
		}
		
		// Sorts in descending order: scores 5, 12, -1 become 12, 5, -1. List.Sort is not stable,
		// so friends with equal scores may swap places.
		friendsByScore.Sort(delegate(FBFriend x, FBFriend y)
		{
			return y.BestDistance.CompareTo(x.BestDistance);
		});
	}
	
	public static string GetNameByID(string id)
	{
		// Linear search. The first friend with a matching id wins.
		for(int i = 0; i < friends.Count; i++)
		{
			if(friends[i].FBID == id)
			{
				return friends[i].FBName;
			}
		}		
		
		// If no friend matches, the method logs a warning and returns an empty string.
		Debug.LogWarning("Cound not find name for ID: " + id);
		return string.Empty;
	}

	public static void RegisterIntentToChallenge(string id)
	{
		currentChallengee = id;
	}
	
	public static string GetChallengee()
	{
		return currentChallengee;
	}
	
	public static void ChallengeComplete() { currentChallengee = string.Empty; }
	
	public static void RespondingToChallenge(string id)
	{
		// previousChallengeResponse is not cleared by ResponseComplete, so it still holds the last
		// id after the response is done.
		challengeResponse = id;
		previousChallengeResponse = id;
	}
	
	public static string GetChallengeResponse()
	{
		return challengeResponse;
	}
	
	public static void ResponseComplete() { challengeResponse = string.Empty; }

	public static bool IsChallengeActive
	{
		get { return (currentChallengee != string.Empty || challengeResponse != string.Empty); }
	}
	
	/// <summary>
	/// Searches only the received challenges. It returns null when no response is in progress or
	/// when the id is not found.
	/// </summary>
	public static FBChallenge GetCurrentChallenge()
	{
		if(challengeResponse == string.Empty)
			return null;
		
		foreach(FBChallenge challenge in receivedChallenges)
		{
			if(challenge.ChallengeID == challengeResponse)
				return challenge;
		}
		
		return null;
	}
	
	public static FBChallenge GetRespondedChallengeByID(string id)
	{
		foreach(FBChallenge challenge in respondedChallenges)
		{
			if(challenge.ChallengeID == id)
				return challenge;
		}
		
		return null;
	}
	
	public static FBChallenge GetReceivedChallengeByID(string id)
	{
		foreach(FBChallenge challenge in receivedChallenges)
		{
			if(challenge.ChallengeID == id)
				return challenge;
		}
		
		return null;
	}
	
	public static void AddSentChallenge(string id, string challengerFBID, string againstFBID, 
		int challengerDistance, int challengerVotes)
	{
		if(!initialized)
		{
			Debug.LogWarning("FacebookFriends not Initialized");
			return;
		}
		
		// Duplicates are not checked, so the same challenge id can be added more than once.
		sentChallenges.Add( new FBChallenge(id, challengerFBID, againstFBID, 
		                   challengerDistance, challengerVotes));		
	}
	
	public static void AddReceivedChallenge(string id, string challengerFBID, string againstFBID, 
		int challengerDistance, int challengerVotes)
	{
		if(!initialized)
		{
			Debug.LogWarning("FacebookFriends not Initialized");
			return;
		}
		
		receivedChallenges.Add( new FBChallenge(id, challengerFBID, againstFBID, 
		                   challengerDistance, challengerVotes));		
	}
	
	public static void AddRespondedChallenge(string id, string challengerFBID, string againstFBID, 
	                                       int challengerDistance, int challengerVotes, 
	                                       int againstDistance, int againstVotes)
	{
		if(!initialized)
		{
			Debug.LogWarning("FacebookFriends not Initialized");
			return;
		}
		
		respondedChallenges.Add( new FBChallenge(id, challengerFBID, againstFBID, 
		                   challengerDistance, challengerVotes, 
		                   againstDistance, againstVotes));		
	}
	
	public static void SetMyHighScore(int score)
	{
		m_MyHighScore = score;
	}
};
