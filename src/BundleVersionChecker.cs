/*
 * Fetches a version-control JSON from a server at startup and decides whether to show an update or
 * block prompt. Start counts game launches and, when a display box is set, starts the GetVersionNo
 * coroutine. GetVersionNo downloads the file, picks the entry for the running platform and, if
 * that entry's updateCheck flag is on, stores the server versions in static fields. Update then
 * compares CurrentBundleVersion.version with those values every frame and, on the first match,
 * animates the NewVersionInfo box open with the chosen message type. IsVersionCheckDone is set
 * true on the paths that end with no prompt, such as a failed download or an up-to-date app.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

using MiniJSON;

public class BundleVersionChecker : MonoBehaviour
{
    /// <summary>
    /// Holds the NewVersionInfo popup; when left unset, Start marks the check done and never
    /// downloads anything.
    /// </summary>
    public GameObject m_NewVersionDisplayBox;

    /// <summary>
    /// Public, so a value set in the inspector replaces this default; Start logs whichever URL is
    /// used.
    /// </summary>
    public string VERSION_CONTROL_LINK = "http://games.example/Ashoka/versionControl.json";

    /// <summary>
    /// Filled by GetVersionNo and read by Update; static so the values outlive this component, and
    /// null means not received, which keeps Update idle.
    /// </summary>
    private static float? _serverCurrentVersion = null;
    private static float? _serverForceUpdateVersion = null;
    private static string _blockedVersions = null;

    public static float? ServerCurrentVersion { get { return _serverCurrentVersion; } }
    public static float? ServerForceUpdateVersion { get { return _serverForceUpdateVersion; } }
    public static string BlockedVersions { get { return _blockedVersions; } }
    public static bool IsVersionCheckDone { get; set; }

    private NewVersionInfo _newVersionInfo;
    /// <summary>
    /// Makes sure the popup animation starts only once, although Update rewrites the message type
    /// every frame.
    /// </summary>
    private bool _justOnce;

    void Start()
    {
        // Counts launches in PlayerPrefs: the first run stores 1 and each later run stores the
        // saved count plus one, e.g. 3 becomes 4.
        int noOfTime = 1;
        if (PlayerPrefs.HasKey("NoOfTimesGameLaunched"))
        {
            noOfTime = PlayerPrefs.GetInt("NoOfTimesGameLaunched");
            noOfTime++;
        }
        PlayerPrefs.SetInt("NoOfTimesGameLaunched", noOfTime);

        Debug.Log(VERSION_CONTROL_LINK);

        if (m_NewVersionDisplayBox != null)
        {
            _newVersionInfo = m_NewVersionDisplayBox.GetComponent<NewVersionInfo>();
        }
        else
        {
            Debug.Log("Version Info display box is not set in inspector hence, setting Version check as Done!");
            IsVersionCheckDone = true;
            return;
        }

        // Started by name, so renaming GetVersionNo breaks this call without a compile error.
        StartCoroutine("GetVersionNo");
    }

    private IEnumerator GetVersionNo()
    {
        WWW www = new WWW(VERSION_CONTROL_LINK);
        // elapsedTime sums frame times, so the 10 second limit is measured in scaled game time
        // while the request runs.
        float elapsedTime = 0.0f;

        // Wait for download to complete
        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime > 10.0f)
            {
                Debug.Log("Version Check Timeout!");
                IsVersionCheckDone = true;
                break;
            }
            yield return null;
        }


        // Also reached after a timeout, because the loop breaks while the request is not done;
        // both cases end the check with no prompt.
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            Debug.Log(string.Format("Fail to retrive Version Info!\n{0}", www.error));
            IsVersionCheckDone = true;
            yield break;
        }

        string response = www.text;

        // The as cast yields null when the top level is not a JSON object, which the next check
        // treats like missing data.
        Dictionary<string, object> deserializedJson = Json.Deserialize(response) as Dictionary<string, object>;

        // A body that is not JSON or holds no "build" object ends the check, as a failed download does.
        Dictionary<string, object> buildVersionInfo = deserializedJson != null && deserializedJson.ContainsKey("build") ? deserializedJson["build"] as Dictionary<string, object> : null;
        if (buildVersionInfo == null)
        {
            Debug.Log("Version Info has no build object!");
            IsVersionCheckDone = true;
            yield break;
        }

        // Expected shape: build holds one object per platform key, each with updateCheck,
        // curVersion, forceUpdateVersion and blockedVersions.
        Dictionary<string, object> platformSpecificVersionInfo = new Dictionary<string, object>();

        // Platforms with no case keep the empty dictionary, so updateCheck is absent and the check
        // is treated as off.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                platformSpecificVersionInfo = buildVersionInfo["android"] as Dictionary<string, object>;
                break;

            case RuntimePlatform.IPhonePlayer:
                platformSpecificVersionInfo = buildVersionInfo["ios"] as Dictionary<string, object>;
                break;

            case RuntimePlatform.MetroPlayerARM:
                platformSpecificVersionInfo = buildVersionInfo["wp8"] as Dictionary<string, object>;
                break;

            case RuntimePlatform.MetroPlayerX86:
            case RuntimePlatform.MetroPlayerX64:
                platformSpecificVersionInfo = buildVersionInfo["msMetro"] as Dictionary<string, object>;
                break;

            // Editors use the android entry, so runs in the editor follow the Android settings.
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                platformSpecificVersionInfo = buildVersionInfo["android"] as Dictionary<string, object>;
                break;
        }

        bool checkUpdate = false;

        if (platformSpecificVersionInfo.ContainsKey("updateCheck"))
        {
            // The flag is read as a number: 0 turns the check off and any other value, such as 1,
            // turns it on.
            checkUpdate = Convert.ToBoolean(Convert.ToInt16(platformSpecificVersionInfo["updateCheck"]));
        }

        Debug.Log("Update Check is: " + checkUpdate);

        // When on, IsVersionCheckDone is left unset here; Update decides it once the versions are
        // stored.
        if (checkUpdate)
        {
            // Missing keys leave the field null, and Update stays idle unless both curVersion and
            // forceUpdateVersion were given.
            if (platformSpecificVersionInfo.ContainsKey("curVersion"))
            {
                _serverCurrentVersion = Convert.ToSingle(platformSpecificVersionInfo["curVersion"], CultureInfo.InvariantCulture);
            }

            if (platformSpecificVersionInfo.ContainsKey("forceUpdateVersion"))
            {
                _serverForceUpdateVersion = Convert.ToSingle(platformSpecificVersionInfo["forceUpdateVersion"], CultureInfo.InvariantCulture);
            }

            if (platformSpecificVersionInfo.ContainsKey("blockedVersions"))
            {
                // Kept as raw text; Update splits it on commas.
                _blockedVersions = Convert.ToString(platformSpecificVersionInfo["blockedVersions"]);
            }
        }
        else
        {
            Debug.Log("Version check is off on server");
            IsVersionCheckDone = true;
        }
    }

    void Update()
    {
        // Runs every frame, but does nothing until GetVersionNo has stored both versions.
        if (ServerForceUpdateVersion != null)
        {
            if (ServerCurrentVersion != null)
            {
                // Versions are read with a dot whatever the device's locale and compared as floats,
                // so "2.0" and "2" are equal, and a value like "2.10" would count as lower than "2.9".
                float appVersion = Convert.ToSingle(CurrentBundleVersion.version, CultureInfo.InvariantCulture);
                Debug.Log(appVersion.ToString());

                // blockedVersions is a comma list such as "1.5,1.6", empty when none is blocked; an
                // entry that is not a number throws here.
                string[] blockedVersions = BlockedVersions != null ? BlockedVersions.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                foreach (string blockedVersion in blockedVersions)
                {
                    if (Convert.ToSingle(blockedVersion, CultureInfo.InvariantCulture) == appVersion)
                    {
                        // The return makes blocking win over the version comparisons below; the
                        // type is rewritten every frame while the version is blocked.
                        _newVersionInfo.updateMsgType = NewVersionInfo.UpdateMsgType.BlockGame;
                        if (!_justOnce)
                        {
                            Debug.Log("This version is blocked");
                            StartCoroutine("AnimateNewVersionInfo", m_NewVersionDisplayBox);
                            _justOnce = true;
                        }
                        return;
                    }
                }
                
                // Example: app 2.0 with force 2.1 and current 2.5 gives ForceUpdate; force 1.8
                // with current 2.1 gives UpdateInfo; both at or below 2.0 marks the check done.
                if (ServerForceUpdateVersion != null && appVersion < ServerForceUpdateVersion)
                {
                    // Set before the coroutine activates the box, as NewVersionInfo reads the type
                    // in its Start.
                    _newVersionInfo.updateMsgType = NewVersionInfo.UpdateMsgType.ForceUpdate;
                    if (!_justOnce)
                    {
                        StartCoroutine("AnimateNewVersionInfo", m_NewVersionDisplayBox);
                        _justOnce = true;
                    }
                }
                else if (ServerCurrentVersion != null && appVersion < ServerCurrentVersion)
                {
                    _newVersionInfo.updateMsgType = NewVersionInfo.UpdateMsgType.UpdateInfo;
                    if (!_justOnce)
                    {
                        StartCoroutine("AnimateNewVersionInfo", m_NewVersionDisplayBox);
                        _justOnce = true;
                    }
                }
                else
                {
                    // Reached every frame while the app is current, setting the flag again each
                    // time.
                    IsVersionCheckDone = true;
                }
            }      
        }
    }

    /// <summary>
    /// Scales the box from 0.1 to full size; at rate 10, t passes 1 after about 0.1 s of frames.
    /// </summary>
    private IEnumerator AnimateNewVersionInfo(GameObject dispObj)
    {
        dispObj.SetActive(true);

        dispObj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        Vector3 originalScale = new Vector3(0.1f, 0.1f, 0.1f);

        float t = 0;

        float rate = 10f;
        while (t < 1f)
        {
            t += rate * Time.deltaTime;
            dispObj.transform.localScale = Vector3.Lerp(originalScale, Vector3.one, t);
            yield return null;
        }

        dispObj.transform.localScale = Vector3.one;
    }

    // This happens if another scene is loaded and this script is disabled.
    // It is reset to null to prvent main menu from going back to start screen.
    void OnDisable()
    {
        // Clearing these makes Update idle once the component is disabled; _blockedVersions and
        // IsVersionCheckDone keep their values.
        _serverCurrentVersion = null;
        _serverForceUpdateVersion = null;
    }
}

public static class CurrentBundleVersion
{
    /// <summary>
    /// Parsed in Update with the invariant culture and compared as a float with the server
    /// versions.
    /// </summary>
    public static readonly string version = "2.0";
}
