/*
 * Labels on the results screen write the run's figures from Tracker into their SpriteText, whether
 * called from EndGameMenu.Activate or, for some, from Awake when a Tracker exists. When SaveData
 * reports counterfeit votes, the vote label shows double the run's votes and the multiplier label
 * shows the raw count followed by " x 2 =".
 */
using UnityEngine;

public class ResultsDistanceLabel : MonoBehaviour
{
    void Awake()
    {
        if (Tracker.TrackerInstance)
        {
            SetLabel();
        }
    }

    public void SetLabel()
    {
        // The "#,0" format keeps a zero distance as "0", unlike the "#,#" format used elsewhere.
        GetComponent<SpriteText>().Text = "" + Tracker.TrackerInstance.GetDistance().ToString("#,0");
    }
}

public class ResultsVoteLabel : MonoBehaviour
{
    void Awake()
    {
        if (Tracker.TrackerInstance)
        {
            SetLabel();
            if (SaveData.HasCounterfeitVotes())
            {
                // The 50-unit shift down only happens in Awake, so a later SetLabel call does not
                // move the label again.
                gameObject.transform.Translate(0, -50, 0);
            }
        }
    }

    public void SetLabel()
    {
        if (SaveData.HasCounterfeitVotes())
        {
            // Example: 1,250 run votes show as "2,500". With zero votes "#,#" gives "", which the
            // check below turns into "0".
            GetComponent<SpriteText>().Text = "" + (Tracker.TrackerInstance.CurrentVotes * 2).ToString("#,#");
        }
        else
        {
            GetComponent<SpriteText>().Text = "" + Tracker.TrackerInstance.CurrentVotes.ToString("#,#");
        }
        if (GetComponent<SpriteText>().Text == string.Empty)
        {
            GetComponent<SpriteText>().Text = "0";
        }
    }
}

public class ResultsVoteMultiplierLabel : MonoBehaviour
{
    public void SetLabel()
    {
        if (SaveData.HasCounterfeitVotes())
        {
            // The count here has no digit grouping, so 1250 votes show as "1250 x 2 =".
            GetComponent<SpriteText>().Text = "" + Tracker.TrackerInstance.CurrentVotes + " x 2 =";
        }
        else
        {
            GetComponent<SpriteText>().Text = string.Empty;
        }
    }
}

public class ResultsVoteTextLabel : MonoBehaviour
{
    void Awake()
    {
        SetLabel();
    }

    public void SetLabel()
    {
    }
}
