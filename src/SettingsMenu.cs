/*
 * Holds a reference to the settings panel; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class SettingsMenu : MonoBehaviour
{
    public GameObject settingsMenu;


        private void Start()
     {
        
     }
   
    private void Update()
    {
       
    }
}
