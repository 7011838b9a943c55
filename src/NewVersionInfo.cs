/*
 * Configures and runs the update popup opened by BundleVersionChecker. Start reads updateMsgType
 * once to lay out the buttons, then hooks every child button to OnClick, which finds the clicked
 * button through the EventSystem's selected object. SKIP closes the popup and marks the version
 * check done; both download buttons open the store page for the running platform.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using PrivadorPlugin;

public class NewVersionInfo : MonoBehaviour
{
    public enum UpdateMsgType
    {
        ForceUpdate,
        UpdateInfo,
        BlockGame
    }

    /// <summary>
    /// Read only in Start, so it has to be set before the popup's first enable; later changes do
    /// not alter the layout.
    /// </summary>
    public UpdateMsgType updateMsgType = UpdateMsgType.ForceUpdate;

    public const string ANDROID_STORE_LINK = "https://play.google.com/store/apps/details?id=com.example.game";
    public const string IOS_STORE_LINK = "https://itunes.apple.com/us/app/example-game/id000000000?ls=1&mt=8";
    public const string WINDOWS_PHONE_STORE_LINK = @"http:\\www.google.com";
    public const string WINDOWS_METRO_STORE_LINK = @"http:\\www.google.com";

    private GameObject _clickedObj;

    void Start()
    {
        // ForceUpdate leaves one download button; BlockGame changes the message and hides SKIP and
        // DOWNLOAD, leaving DOWNLOAD_ONLY as it is; UpdateInfo keeps the layout unchanged.
        if (updateMsgType == UpdateMsgType.ForceUpdate)
        {
            GlobalHelper.FindChildGameObject(transform, "SKIP", true).SetActive(false);
            GlobalHelper.FindChildGameObject(transform, "DOWNLOAD", true).SetActive(false);
            GlobalHelper.FindChildGameObject(transform, "DOWNLOAD_ONLY", true).SetActive(true);
        }
        else if (updateMsgType == UpdateMsgType.BlockGame)
        {
            GlobalHelper.FindChildGameObject(transform, "Text", true).GetComponent<Text>().text = "UPDATE REQUIRED.";
            GlobalHelper.FindChildGameObject(transform, "SKIP", true).SetActive(false);
            GlobalHelper.FindChildGameObject(transform, "DOWNLOAD", true).SetActive(false);
        }

        Button[] allButtons = GetComponentsInChildren<Button>();
        foreach (Button btn in allButtons)
        {
            // The Button passed in is looked up at click time from the selected object, not
            // captured from btn.
            btn.onClick.AddListener(() => OnClick(EventSystem.current.currentSelectedGameObject.GetComponent<Button>()));
        }
    }

    private void OnClick(Button button)
    {
        switch (button.name)
        {
            case ("SKIP"):
                transform.gameObject.SetActive(false);
                BundleVersionChecker.IsVersionCheckDone = true;
                break;
            case ("DOWNLOAD"):
                OpenAppURL();
                break;
            case ("DOWNLOAD_ONLY"):
                OpenAppURL();
                break;
        }
    }

    /// <summary>
    /// Platforms without a case, editors included, open nothing.
    /// </summary>
    private void OpenAppURL()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Application.OpenURL(ANDROID_STORE_LINK);
                break;

            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL(IOS_STORE_LINK);
                break;

            case RuntimePlatform.MetroPlayerARM:
                Application.OpenURL(WINDOWS_PHONE_STORE_LINK);
                break;

            case RuntimePlatform.MetroPlayerX86:
            case RuntimePlatform.MetroPlayerX64:
                Application.OpenURL(WINDOWS_METRO_STORE_LINK);
                break;
        }
    }
}
