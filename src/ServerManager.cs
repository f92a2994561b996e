/*
 * Posts a named score with its theme to the server and reports the outcome on a button and text
 * set beforehand through Set. Its object survives scene loads, and any later copy destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Experimental.Networking;

public class ServerManager : MonoBehaviour
{
    public static ServerManager instance;

    public string url;
    
    Button submit;
    Text result;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void UploadScore(string name, float score, string theme)
    {
        StartCoroutine(UploadScoreCoroutine(name, score, theme));
    }

    public void Set(Button _submit, Text _result)
    {
        submit = _submit;
        result = _result;
    }

    IEnumerator UploadScoreCoroutine(string name, float score, string theme)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        // Invariant culture keeps the decimal point a dot, so 12.5 is sent as 12.5 on any system
        // locale.
        form.AddField("score", score.ToString(CultureInfo.InvariantCulture));
        form.AddField("theme", theme);

        // Requests go to url plus /new; the using block disposes the request after the result is
        // handled.
        using (UnityWebRequest www = UnityWebRequest.Post(url + "/new", form))
        {
            yield return www.Send();

            // On failure, or an error status from the server, submit is re-enabled so the player
            // can retry; success leaves it off.
            if (www.isError || www.responseCode >= 400)
            {
                Debug.Log(www.error);

                // Unity objects destroyed since Set, for example by loading another scene, test as
                // false here, so the lost UI is skipped.
                if (submit)
                {
                    submit.interactable = true;
                }

                if (result)
                {
                    result.text = "Submit failure";
                }
            }
            else
            {
                if (result)
                {
                    result.text = "Submit success";
                }
            }
        }
    }
}
