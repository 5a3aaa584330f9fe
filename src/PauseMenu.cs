/*
 * Pauses and resumes a run and handles the pause screen's resume, retry and main-menu buttons. The
 * paused state is read from Time.timeScale. Pausing or resuming also pauses or resumes music, logs
 * a FlurryManager event and plays the MoveDown or MoveUp tween on this object. PauseButton keeps a
 * static handle to the pause button so that retry can hide it.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    public static PauseButton pauseButton;

    void Start()
    {
        // Registers itself, then hides its own object; other code has to activate it for it to be
        // seen.
        pauseButton = this;

        gameObject.active = false;

    }

    void OnDestroy()
    {
        pauseButton = null;

    }

}
public class PauseMenu : MonoBehaviour
{
    public GoalsBG GoalsBackground;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPauseButtonPressed()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0f);

        // Any zero time scale counts as paused, including one set by other code, so such a press
        // takes the unpause path.
        if (Time.timeScale == 0)
        {
            UnpauseGame();
        }
        else
        {
            PauseGame();
        }
    }

    public void OnMainMenuButtonPressed()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0f);
        FlurryManager.LogEvent("ButtonPressed_Game_MainMenu");

        // Time.timeScale persists across scene loads, so it is restored before the menu scene
        // loads.
        Time.timeScale = 1.0f;
        Application.LoadLevel("LoadMainMenuScene");
    }

    public void OnResumeButtonPressed()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0f);
        FlurryManager.LogEvent("ButtonPressed_Game_Resume");

        UnpauseGame();
    }


    public void OnRetryButtonPressed()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0f);
        FlurryManager.LogEvent("ButtonPressed_Game_Retry");

        // Time is restored before the restart. Hiding the static pause button needs a PauseButton
        // to have run Start.
        UnpauseGame();
        PauseButton.pauseButton.gameObject.active = false;
        LevelRestarter.Instance.RestartLevel();
    }


    private void PauseGame()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0f);
        AudioManager.AudioManagerInstance.PauseMusic();
        FlurryManager.LogEvent("ButtonPressed_Game_Pause");

        // The goals panel is activated with its back button hidden, then time stops. Its labels
        // are refreshed after the slide-in tween starts.
        GoalsBackground.gameObject.SetActiveRecursively(true);
        GoalsBackground.SetBackButtonHidden(true);
        Time.timeScale = 0.0f;
        iTweenEvent[] iEvents = GetComponents<iTweenEvent>();
        foreach (iTweenEvent iEvent in iEvents)
        {
            if (iEvent.tweenName.Equals("MoveDown"))
            {
                iEvent.Play();
            }
        }
        GoalsBackground.UpdateLabels();
    }

    private void UnpauseGame()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0f);
        AudioManager.AudioManagerInstance.ResumeMusic();
        FlurryManager.LogEvent("ButtonPressed_Game_Unpause");

        Time.timeScale = 1.0f;
        iTweenEvent[] iEvents = GetComponents<iTweenEvent>();
        foreach (iTweenEvent iEvent in iEvents)
        {
            if (iEvent.tweenName.Equals("MoveUp"))
            {
                iEvent.Play();
            }
        }
    }
}
