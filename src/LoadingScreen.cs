/*
 * Shows a loading tip from the inspector list, using each randomly chosen tip on two consecutive
 * loads before choosing again.
 */
using UnityEngine;
using System.Collections.Generic;

class LoadingScreen : MonoBehaviour
{
    public SpriteText m_Text;
    
    private void Reset()
    {
        m_Text = null;
    }

    public List<string> m_PotentialTips = new List<string>();

    static int _lastTip = -1;

    void Start()
    {
        // Because the level name is static, a repeat Start in the same loaded level leaves the
        // text alone. m_PotentialTips needs at least one entry for the pick below.
        if (_lastLevelName == Application.loadedLevelName)
        {
            return;
        }
        _lastLevelName = Application.loadedLevelName;

        int tip;
        if (_lastTip == -1)
        {
            tip = Random.Range(0, m_PotentialTips.Count);
        }
        else
        {
            // Show the previous tip once more, then pick a new one next time.
            tip = _lastTip;
        }

        m_Text.Text = m_PotentialTips[tip];

        if (_lastTip == -1)
        {
            _lastTip = tip;
        }
        else
        {
            _lastTip = -1;
        }
    }

    static string _lastLevelName;
}
