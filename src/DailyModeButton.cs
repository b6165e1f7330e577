/*
 * Main-menu daily-mode button that stays locked until UnlockDailyMode writes keyUnlocked to
 * PlayerPrefs. Once unlocked, it loads the next allowed play time from keyTime, which is stored as
 * DateTime.ToBinary text, here or by CanvasGameOverDailyModeIntro. It then polls every second:
 * until that time passes, the button is disabled and shows an HH:MM:SS countdown, after which it
 * is enabled and polling stops. Returning from an application pause restarts the poll.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DailyModeButton : MonoBehaviour
{
    /// <summary>
    /// The stored data is saved under this exact string, so changing it would lose times already
    /// saved.
    /// </summary>
    public static string keyTime = "dailly_mode_time_next";
    public static string keyUnlocked = "daily_mode_unlocked";

    public Button button;
    public Text textDailyCountDown;

    public GameObject halo;

    private DateTime timeToPlayDailyAgain;

    public Sprite spriteLocked;

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.HasKey(keyUnlocked))
        {   // if daily mode is not locked

            // process waiting time
            if (PlayerPrefs.HasKey(keyTime))
            {    // if already play daily mode
                // Convert.ToInt64 throws if the stored text is not a number.
                long dailyModeCountDown = Convert.ToInt64(PlayerPrefs.GetString(keyTime));
                timeToPlayDailyAgain = DateTime.FromBinary(dailyModeCountDown);
            }
            else
            {   // if not played daily mode, can play normally 
                DateTime now = DateTime.Now;
                // On the first run, today's midnight is stored. That time has already passed, so
                // the first poll enables the button.
                timeToPlayDailyAgain = new DateTime(now.Year, now.Month, now.Day);

                PlayerPrefs.SetString(keyTime, timeToPlayDailyAgain.ToBinary().ToString());
            }

            // A zero delay sets the button state right away instead of after one second.
            InvokeRepeating("UpdateDailyModeCountDown", 0, 1f);


        }
        else
        {
            GetComponent<Image>().sprite = spriteLocked;
            halo.gameObject.SetActive(false);
        }

    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Restarts polling only on resume and only if it is not already running, so the repeats
        // never double up.
        if (!pauseStatus && !IsInvoking("UpdateDailyModeCountDown"))
        {
            InvokeRepeating("UpdateDailyModeCountDown", 0, 1f);
        }
    }

    void Update()
    {
    }

    public static void UnlockDailyMode()
    {
        PlayerPrefs.SetInt(keyUnlocked, 1);
    }

    void DestroyObject(GameObject gameObject)
    {
        Destroy(gameObject);
    }

    public void ButtonDailyMode()
    {
        // When locked, the message is shown through CanvasMainMenu.instance, which must exist in
        // the scene.
        if (!PlayerPrefs.HasKey(keyUnlocked))
        {
            CanvasMainMenu.instance.ShowMessageDailyModeLocked();
        }
        else
        {
            GameObject prefabObj = Resources.Load<GameObject>("Prefab/CanvasGameOverDailyModeIntro");
            Instantiate(prefabObj);
        }
    }

    void UpdateDailyModeCountDown()
    {
        if (PlayerPrefs.HasKey(keyUnlocked))
        {
            DateTime now = DateTime.Now;
            TimeSpan timeSpan = timeToPlayDailyAgain - now;
            // A negative span means the play time has passed. A target more than 24 hours ahead
            // also counts as available.
            if (timeSpan.TotalHours > 24 || timeSpan.TotalHours < 0)
            {
                button.interactable = true;
                halo.SetActive(true);
                textDailyCountDown.gameObject.SetActive(false);
                if (IsInvoking("UpdateDailyModeCountDown"))
                {
                    CancelInvoke("UpdateDailyModeCountDown");
                }
            }
            else
            {
                button.interactable = false;
                halo.SetActive(false);
                textDailyCountDown.gameObject.SetActive(true);
                // Uses the Hours, Minutes and Seconds components of the span. For example, 8 h 5 m
                // 3 s left shows 08:05:03.
                textDailyCountDown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }
        }
    }
}
