/*
 * Shows and hides the start and end panels of the turbine game and sends the nickname score
 * upload. The game manager reads IsStartCutScene to accept Space, and the end panel appears two
 * seconds after EnableEndCutScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurbineCutSceneManager : MonoBehaviour
{

    public static TurbineCutSceneManager instance;

    public GameObject startPanel;
    public GameObject endPanel;

    public Button submitButton;
    public InputField nickname;
    public Text resultText;

    private void Awake()
    {
        if (instance != null)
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
        StartCoroutine(routine(2f, endPanel));
    }

    /// <summary>
    /// Re-enabling the button here lets the next round submit again after a successful upload left
    /// it off.
    /// </summary>
    public void DisableEndCutScene()
    {
        submitButton.interactable = true;
        endPanel.SetActive(false);
    }

    public void Submit()
    {
        // Disabling blocks a second send; ServerManager turns it back on only if the upload fails.
        submitButton.interactable = false;

        ServerManager.instance.Set(submitButton, resultText);
        TurbineGameManager.instance.UploadScore(nickname.text);
    }

    IEnumerator routine(float t, GameObject panel)
    {
        yield return new WaitForSeconds(t);

        endPanel.SetActive(true);
    }
}
