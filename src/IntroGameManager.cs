/*
 * Drives the intro scene's level picker. The selected index is restored from PlayerPrefs and
 * cycles through scenes with the arrow keys, and each change shows the matching sprite on the
 * button. Space saves the index and loads the build scene two places after it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IntroGameManager : MonoBehaviour
{
    public Button sceneSelectButton;
    public Sprite[] buttonSprites;

    public int scenes;
    private int scene;
    IntroSoundManager soundManager;

    void Start()
    {
        // Get previously checked scene in Play.
        scene = PlayerPrefs.GetInt("selectedScene");
        soundManager = IntroSoundManager.instance;
        soundManager.PlayMusic();
        SetButton();
    }

    public void NextScene()
    {
        // The index wraps forward: with scenes = 3, index 2 goes to 0.
        scene = (scene + 1) % scenes;
        SetButton();
    }

    public void PrevScene()
    {
        // Adding scenes keeps the operand non-negative: with 3 scenes, 0 becomes (0 - 1 + 3) % 3 =
        // 2 instead of C#'s -1.
        scene = (scene - 1 + scenes) % scenes;
        SetButton();
    }

    public void SelectScene()
    {
        // The saved index is offered again on the next visit. Selection 0 loads build index 2.
        PlayerPrefs.SetInt("selectedScene", scene);
        // Start Scene Load
        // see Scene order in File/BuildSettings
        SceneManager.LoadScene(scene+2);
    }

    public void SetButton()
    {
        // buttonSprites needs at least scenes entries, or this index throws.
        sceneSelectButton.image.sprite = buttonSprites[scene];
    }

    void Update()
    {        
        if(Input.GetKeyDown(KeyCode.LeftArrow))
        {
            PrevScene();
        }

        if(Input.GetKeyDown(KeyCode.RightArrow))
        {
            NextScene();
        }

        if(Input.GetKeyDown(KeyCode.Space))
        {
            SelectScene();
        }
        
    }
}
