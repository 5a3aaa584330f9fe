/*
 * Shows this button only while SaveData reports no counterfeit votes, checked on Awake and
 * whenever Activate calls SetButton.
 */
using UnityEngine;

public class GetDoubleVotesButton : MonoBehaviour
{
    void Awake()
    {
        SetButton();
    }

    public void SetButton()
    {
        gameObject.SetActiveRecursively(!SaveData.HasCounterfeitVotes());
    }
}
