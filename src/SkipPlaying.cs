/*
 * Skip button handler that loads the main menu through the shared game controller.
 */
using UnityEngine;

public class SkipPlaying : MonoBehaviour
{
    private GameController _gC = GameInit.gameController;

    public void SkipScene()
    {
        _gC.SwitchSceneSingle("MainMenu");
    }
}
