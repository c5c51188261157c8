using System;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// attach to each button or pass reference to grey filter
public class ButtonHandler : MonoBehaviour
{
    public AudioMixer mixer;
    public GameObject greyFilter;

    /// <summary>
    /// Read when the component is created, so GameInit.gameController must already be set before
    /// any scene holding this handler loads.
    /// </summary>
    private GameController _gC = GameInit.gameController;

    public void StartPlaying(int gameStateNumber)
    {
        _gC.StartPlaying(gameStateNumber);
        // Resets time in case the game is started from a paused overlay, where MenuSwitch(false)
        // set the time scale to 0.
        Time.timeScale = 1;
    }

    // activate single overlay menu (not scene)
    public void ActivateOverlay(GameObject overlay)
    {
        overlay.SetActive(true);
        MenuSwitch(false);
    }

    // activate single overlay menu scene
    public void ActivateOverlayAsScene(string overlayName)
    {
        _gC.SwitchSceneAdditive(overlayName);
        MenuSwitch(false);
    }

    // to handle a back button in single overlay menu (not scene)
    public void Back(GameObject currentOverlay)
    {
        currentOverlay.SetActive(false);
        MenuSwitch(true);
    }

    // to handle a back button in single overlay menu scene
    public void BackSceneOverlay()
    {
        _gC.CloseOverlayScene();

        // find button handler in parent scene, 
        // even if it is a child of a gameobject,
        // because the play scene is not the parent

        foreach (GameObject g in _gC.GetCurrentScene().GetRootGameObjects())
        {
            Transform buttonHandlerGO = g.transform.Find("ButtonHandler");

            if (buttonHandlerGO != null)
            {
                buttonHandlerGO.gameObject.GetComponent<ButtonHandler>().MenuSwitch(true);

            }
        }
    }

    // changes active state of generic element prefabs children
    public void MenuSwitch(bool menuActive)
    {
        // always reactivate time
        if (menuActive)
        {
            Time.timeScale = 1;
            Debug.Log("time resumed");
        }
        else if (!menuActive) // freeze time when target menu is not main menu
        {
            // Build index 0 is treated as the main menu, which keeps running while overlays are
            // open.
            if (transform.gameObject.scene.buildIndex != 0)
            {
                Time.timeScale = 0;
                Debug.Log("time freezed");
            }
        }

        // disable/enable grey filter
        if (greyFilter != null)
        {
            greyFilter.SetActive(!menuActive);
        }

        // make the menu button inside the canvas childs non-clickable
        foreach (Button b in GameObject.Find("Menu").GetComponents<Button>())
        {
            b.interactable = menuActive;
        }
    }

    // save game
    public void SaveGame()
    {
        // pass savedata
        SaveSystem.SaveGameState();
        Debug.Log("Game saved");
    }

    // pass gameState number to delete
    public void DeleteButton(int gameStateNumber)
    {
        // Kept static so the slot number survives into the separately loaded ConfirmDelete scene.
        SaveSystem.selectedGameState = gameStateNumber;
        _gC.SwitchSceneAdditive("ConfirmDelete");
    }

    // delete saved game
    public void DeleteGame()
    {
        SaveSystem.DeleteGameState();
        // Back() not possible because no reference
        BackSceneOverlay();
    }

    public void BackToMainMenu()
    {
        _gC.SwitchSceneAdditive("ConfirmBackToMainMenu");
    }

    public void MainMenuConfirmed()
    {
        _gC.SwitchSceneSingle("MainMenu");
        SaveSystem.Init();
    }

    public void SaveSettings()
    {
        SaveSystem.SaveSettings(SaveSystem.settings);
    }

    // method to load settings files save values into the settings overlay gui
    // this function is being called after the overlay switched to true inside the start method of the central settings gui element prefab
    public void RegisterSettingsOption(Component settingsComponent)
    {
        Settings loadedSettings = SaveSystem.LoadSettings();

        // Matches on the GameObject name, so renaming a settings element in the scene makes this
        // throw below.
        switch (settingsComponent.name)
        {
            // change prefab values at runtime
            // alternative: reference the prefabs that exist already again in the inspector, but wasnt working properly

            case "Slider Music":
                Slider s = (Slider)settingsComponent;
                // The stored value is set before the listener is added, so loading it does not
                // trigger the save callback. Each call adds another listener.
                s.value = loadedSettings.music;
                s.onValueChanged.AddListener(SaveSystem.ChangeMusicValue);
                break;

            case "Slider SFX":
                Slider s2 = (Slider)settingsComponent;
                s2.value = loadedSettings.sfx;
                s2.onValueChanged.AddListener(SaveSystem.ChangeSFXValue);
                break;

            case "Toggle a":
                Toggle t = (Toggle)settingsComponent;
                t.isOn = loadedSettings.a;
                t.onValueChanged.AddListener(SaveSystem.ChangeAValue);
                break;

            case "Toggle b":
                Toggle t2 = (Toggle)settingsComponent;
                t2.isOn = loadedSettings.b;
                t2.onValueChanged.AddListener(SaveSystem.ChangeBValue);
                break;

            case "Toggle c":
                Toggle t3 = (Toggle)settingsComponent;
                t3.isOn = loadedSettings.c;
                t3.onValueChanged.AddListener(SaveSystem.ChangeCValue);
                break;

            case "Dropdown Language":
                TMP_Dropdown tmpd = (TMP_Dropdown)settingsComponent;
                tmpd.value = loadedSettings.language;
                tmpd.onValueChanged.AddListener(SaveSystem.ChangeLanguageValue);
                break;

            default:
                throw new ArgumentException("Settings option that wants to register is not valid.");

        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void Rotate()
    {
        // Relies on the enum order: every state declared up to and including AttackInput compares as
        // less or equal.
        if (_gC.levelController.levelState <= LevelController.CurrentlyWaitingFor.AttackInput) // player connects to skills only inside the levelController states from NoInput until Attack
        {
            _gC.levelController.SwitchToMode(LevelController.CurrentlyWaitingFor.Rotate);
        }
    }

    public void Move()
    {
        if (_gC.levelController.levelState <= LevelController.CurrentlyWaitingFor.AttackInput) // player connects to skills only inside the levelController states from NoInput until Attack
        {
            _gC.levelController.SwitchToMode(LevelController.CurrentlyWaitingFor.MoveInput);
            _gC.levelController.visualReset = true; // resets grass
        }
    }

    public void Attack()
    {
        if (_gC.levelController.levelState <= LevelController.CurrentlyWaitingFor.AttackInput) // player connects to skills only inside the levelController states from NoInput until Attack
        {
            _gC.levelController.SwitchToMode(LevelController.CurrentlyWaitingFor.AttackInput);
            _gC.levelController.visualReset = true; // resets grass
        }
    }

    public void SetMusicLevel(float sliderValue)
    {
        // Converts the linear slider to decibels: 1 gives 0 dB, 0.5 about -6 dB, 0.1 gives -20 dB;
        // 0 gives negative infinity.
        mixer.SetFloat("MusicVol", Mathf.Log10(sliderValue) * 20);
    }

    public void SetSFXLevel(float sliderValue)
    {
        mixer.SetFloat("SFXVol", Mathf.Log10(sliderValue) * 20);
    }
}
