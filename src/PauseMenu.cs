/*
 * Escape toggles a pause panel. Pausing sets Time.timeScale to 0 and resuming sets it back to 1;
 * gameIsPaused decides which one the next Escape performs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public bool gameIsPaused;

    public GameObject pauseMenuUI;

    private void Start()
    {
        pauseMenuUI.gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
      {
            if (gameIsPaused)
            {
                resumeGame();
            }

            else
            {
                pauseGame();
            }
            
        }
    }

    public void pauseGame()
    {
        pauseMenuUI.SetActive(true);
        // With timeScale at 0, Time.deltaTime is 0 and physics stops, but Update still runs, so
        // Escape keeps working.
        Time.timeScale = 0f;
        gameIsPaused = true;
        Debug.Log("Game paused");
    }

    public void resumeGame()
    {
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        gameIsPaused = false;
        Debug.Log("Game resumed");
    }

    /// <summary>
    /// Restores timeScale, so a scene loaded from the pause menu does not start frozen.
    /// </summary>
    public void loadMenu()
    {
        Time.timeScale = 1f;
        Debug.Log("Menu loaded");
        SceneManager.LoadScene("Quaberex test");
    }
}
