using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;


public class LoadSceneAfterVideoEnded : MonoBehaviour
{
    public VideoPlayer _videoPlayer;
    // Start is called before the first frame update
    void Start()
    {
        // Overrides any inspector reference with the VideoPlayer on this object.
        _videoPlayer = GetComponent<VideoPlayer>();
        // loopPointReached fires when playback reaches the end.
        _videoPlayer.loopPointReached += LoadNextScene;
    }

    private void LoadNextScene(VideoPlayer videoPlayer)
    {
        // Through the game controller, so that its scene stack holds the menu as the base scene.
        GameInit.gameController.SwitchSceneSingle("MainMenu");
    }
}
