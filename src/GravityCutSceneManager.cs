/*
 * Shows and hides the gravity game's start and end panels and passes a typed nickname on to the
 * score upload. The static instance is reached by the game manager, which shows the start panel
 * when a round is ready and reads its visibility to accept the start key. On game over the end
 * panel appears two seconds after the request, and restart hides it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GravityCutSceneManager : MonoBehaviour
{
    public static GravityCutSceneManager instance;

    public GameObject startPanel;
    public GameObject endPanel;
    public Button submitButton;
    public InputField nickname;
    public Text resultText;

    void Awake()
    {
        // A second copy destroys its own object, so instance stays the first one that woke.
        if(instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
    }

    public bool IsStartCutScene()
    {
        return startPanel.activeSelf;
    }

    public bool IsEndCutScene()
    {
        return endPanel.activeSelf;
    }

    public void EnableStartCutScene()
    {
        startPanel.SetActive(true);
    }

    public void DisableStartCutScene()
    {
        startPanel.SetActive(false);
    }

    public void EnableEndCutScene()
    {
        // The panel is not shown at once; routine waits two seconds before activating it.
        StartCoroutine(routine(2f, endPanel));
    }

    public void DisableEndCutScene()
    {
        submitButton.interactable = true;
        endPanel.SetActive(false);
    }

    public void Submit()
    {
        // The button stays locked until DisableEndCutScene unlocks it on restart. It and the
        // result text go to ServerManager before the upload is requested.
        submitButton.interactable = false;
        ServerManager.instance.Set(submitButton, resultText);
        GravityGameManager.instance.UploadScore(nickname.text);
    }

    IEnumerator routine(float t, GameObject panel)
    {
        yield return new WaitForSeconds(t);
        endPanel.SetActive(true);
    }
}
