using UnityEngine;
using UnityEngine.UI;

// used to quickly interact with the editor preview of the game states
public class NewLoadDeleteInteractability : MonoBehaviour
{
    public int gameStateNumber;
    public Button button;

    void Update()
    {
        if (gameObject.CompareTag(Tags.NEW_BUTTON))
        {
            // Checked every frame so the slot buttons follow saves and deletes; gameStateNumber
            // must be a valid index into SaveSystem.gameStates.
            button.interactable = !SaveSystem.gameStates[gameStateNumber].gameStateInitialized;
        }

        else if (gameObject.CompareTag(Tags.LOAD_BUTTON) || gameObject.CompareTag(Tags.DELETE_BUTTON))
        {
            button.interactable = SaveSystem.gameStates[gameStateNumber].gameStateInitialized;
        }
    }
}
