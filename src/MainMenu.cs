/*
 * Main menu buttons: Start shows the panel, StartGame loads a scene by name, and QuitGame calls
 * Application.Quit, which the editor ignores.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject mainMenuUI;

    public void Start()
    {
        mainMenuUI.gameObject.SetActive(true);
    }

    public void Update()
    {

    }

    public void StartGame()
    {
        Debug.Log("Level started");
        SceneManager.LoadScene("Test Meldetec");
    }
   
    public void QuitGame()
    {
            Debug.Log("Quit!");
            Application.Quit();
    } 
}
