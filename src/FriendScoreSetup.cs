/*
 * Creates friend score markers under this object when the scene starts. During an active challenge
 * with a non-empty response it adds one marker for the challenger's name and distance; otherwise
 * it adds one for each friend whose score is not -1.
 */
using UnityEngine;

public class FriendScoreSetup : MonoBehaviour {

    public GameObject ScoreMarker;

	// Use this for initialization
	void Start () 
    {
        if (FacebookFriends.IsChallengeActive)
        {
            if (FacebookFriends.GetChallengeResponse() != string.Empty)
            {
                FacebookFriends.FBChallenge challenge = FacebookFriends.GetCurrentChallenge();
                SetupMarker(FacebookFriends.GetNameByID(challenge.ChallengerFBID), challenge.ChallengerDistance);
            }
        }
        else
        {
            int numFriends = FacebookFriends.GetFriendCount();

            for (int i = 0; i < numFriends; i++)
            {
                int sc = FacebookFriends.GetFriendScore(i);
                if (sc != -1)
                {
                    SetupMarker(FacebookFriends.GetFriendName(i), sc);
                }
            }
        }
	}

    private void SetupMarker(string name, int score)
    {
        // Name and Score are set right after instantiation, before the marker's Start copies Name
        // into its texts.
        GameObject scoreMarker = Instantiate(ScoreMarker) as GameObject;
        scoreMarker.transform.parent = transform;
        FriendScoreMarker marker = scoreMarker.GetComponentInChildren<FriendScoreMarker>();
        marker.Name = name;
        marker.Score = score;
    }
}
