/*
 * Keeps the HUD distance and vote labels, each with a shadow copy, in step with the Tracker, and
 * rewrites text only when a value changes.
 */
using UnityEngine;

class GUIManager : MonoBehaviour
{
    public SpriteText m_DistanceText;
    public SpriteText m_DistanceTextShadow;
    public SpriteText m_VotesText;
    public SpriteText m_VotesTextShadow;

    private void Reset()
    {
        m_DistanceText = null;
        m_DistanceTextShadow = null;
        m_VotesText = null;
        m_VotesTextShadow = null;
    }

    private int _lastDistance;
    private int _lastVotes;

    private void Start()
    {
        // Starting at -1 makes the first Update write both labels for any nonnegative values.
        _lastDistance = -1;
        _lastVotes = -1;
    }

    private void Update()
    {
        int distance = Tracker.TrackerInstance.GetDistance();
        int votes = Tracker.TrackerInstance.CurrentVotes;

        if (distance != _lastDistance)
        {
            // The "#,#" format adds group separators (1234 becomes "1,234" in an English culture)
            // but renders 0 as an empty string. That is why the code checks for " Miles" here and
            // for an empty string below.
            string text = distance.ToString("#,#") + " Miles";
            if (text == " Miles")
            {
                text = "0 Miles";
            }
            m_DistanceText.Text = text;
            m_DistanceTextShadow.Text = text;
            _lastDistance = distance;
        }

        if (votes != _lastVotes)
        {
            string text = votes.ToString("#,#");
            if (text == string.Empty)
            {
                text = "0";
            }
            m_VotesText.Text = text;
            m_VotesTextShadow.Text = text;
            _lastVotes = votes;
        }
    }

}
