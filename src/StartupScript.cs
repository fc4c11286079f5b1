/*
 * Boots the app by enabling Urban Airship user notifications. On Android it waits for the
 * expansion file before loading EntryPoint, and on other platforms it loads EntryPoint at once.
 */
using UnityEngine;
using System.Collections;

public class StartupScript : MonoBehaviour
{
    private string nextScene = "SceneMenu";
    private string expPath;
    private string logtxt;
    private bool alreadyLogged, downloadStarted;

    void Start()
    {
        string chid = UrbanAirship.UAirship.Shared.ChannelId;
        UrbanAirship.UAirship.Shared.UserNotificationsEnabled = true;

        // On Android, the OBB is fetched when the main or patch path is missing, and polling loads
        // EntryPoint once the main path resolves.
        if (GooglePlayDownloader.RunningOnAndroid())
        {
            //Running on Android
            string p = expPath = GooglePlayDownloader.GetExpansionFilePath();
            string main = GooglePlayDownloader.GetMainOBBPath(p);
            string patch = GooglePlayDownloader.GetPatchOBBPath(p);
            if (main == null || patch == null)
            {
                GooglePlayDownloader.FetchOBB();
            }
            StartCoroutine(loadLevel());
        }
        else {
            Application.LoadLevel("EntryPoint");
        }
    }

    /// <summary>
    /// Polls every half second with no time limit, so the app stays in this scene until a main OBB
    /// path exists.
    /// </summary>
    protected IEnumerator loadLevel()
    {
        string mainPath;
        while (true)
        {
            yield return new WaitForSeconds(.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            if (mainPath != null)
                break;
        }
        if (!downloadStarted)
        {
            downloadStarted = true;
            // The local OBB path becomes a file URI so WWW can read it from disk, using cache
            // version 0.
            string uri = "file://" + mainPath;
            WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
            yield return www;
            // On a load error the coroutine ends and EntryPoint is never loaded.
            if (www.error != null)
                yield break;
            Application.LoadLevel("EntryPoint");
        }
    }
}
