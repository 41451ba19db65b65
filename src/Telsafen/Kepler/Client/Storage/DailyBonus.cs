/*
 * Decides whether the daily bonus banner is shown when the scene starts. Start hides the banners
 * and disables the start button, then a coroutine fetches the current UTC time from a web service.
 * When text comes back, RefreshDailyBonus compares that time with the next bonus time kept in
 * PlayerPrefs; an empty reply shows the no-connection banner instead. The outcome is published
 * through the static IsAvailable flag, and Reset pushes the next bonus one day ahead.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Telsafen.Kepler.Client.Storage
{
    public class DailyBonus : MonoBehaviour {

        private const string timeUrl = "https://utctime.example/secure/home/utctime";
        
        [SerializeField] private GameObject loadGameBanner;
        [SerializeField] private GameObject dailyBonusBanner;
        [SerializeField] private GameObject onlineToggle;
        [SerializeField] private GameObject nonConnectTextBanner;
        [SerializeField] private Button startButton;
        [SerializeField] private AudioClip dailySound;
        
        private DateTime nextBonusTime;
        private DateTime timeUtcNow;
        private TimeSpan duration;
        private bool isOnline;
        private const string TimeDaily = "TimeDaily";

        /// <summary>
        /// Static so other scripts can read the result; it stays false until a refresh finds the
        /// bonus due.
        /// </summary>
        private static bool isAvailable = false;
        
        /// <summary>
        /// Holds the next moment the bonus becomes due, stored as DateTime text.
        /// </summary>
        public static string userTimeCounter
        {
            get{ return PlayerPrefs.GetString(DailyBonus.TimeDaily);}
            set{ PlayerPrefs.SetString(DailyBonus.TimeDaily, value);}
        }

        public static bool IsAvailable {
            get { return isAvailable; }
        }


        /// <summary>
        /// Example: called at 10:00 UTC, it stores 10:00 UTC on the following day, so
        /// RefreshDailyBonus keeps the banner hidden until the server time passes that moment.
        /// </summary>
        public static void Reset()
        {
            DateTime dateUserNow = DateTime.UtcNow;
            dateUserNow = dateUserNow.AddDays(1);
            userTimeCounter = dateUserNow.ToString();
        }
        
        void Start ()
        {            
            this.loadGameBanner.SetActive(true);
            this.onlineToggle.SetActive(false);
            this.nonConnectTextBanner.SetActive(false);
            this.dailyBonusBanner.SetActive(false);            
            this.startButton.interactable = false;


            // When the counter is empty it is seeded with the current time, so the bonus becomes
            // due as soon as the server time reaches that moment.
            if (userTimeCounter == "")
            {
                userTimeCounter = DateTime.UtcNow.ToString();
            }
            StartCoroutine(TimeUtcLoad());
        }
        
        /// <summary>
        /// UTC time
        /// </summary>
        IEnumerator TimeUtcLoad()
        {
            WWW www = new WWW(timeUrl);
            yield return www;

            DateTime.TryParse(www.text, out timeUtcNow);
            
            this.loadGameBanner.SetActive(false);
            // The start button is enabled once the request finishes, whether or not a time was
            // received.
            this.startButton.interactable = true;

            if (www.text != "")
            {
                isOnline = true;
                this.nonConnectTextBanner.SetActive(false);
                RefreshDailyBonus();
            }
            else
            {
                isOnline = false;
                this.onlineToggle.SetActive(false);
                this.nonConnectTextBanner.SetActive(true);
            }
        }

        public void RefreshDailyBonus()
        {            
            DateTime.TryParse(userTimeCounter, out nextBonusTime);
            // Time left until the bonus; zero or a negative value means it is due.
            duration = nextBonusTime - timeUtcNow.ToUniversalTime();
            if (duration.TotalSeconds <= 0)
            {
                dailyBonusBanner.SetActive(true);
                // Requires a main camera that carries an AudioSource.
                Camera.main.GetComponent<AudioSource>().PlayOneShot(dailySound);
                isAvailable = true;
            }
            else
            {
                dailyBonusBanner.SetActive(false);
                isAvailable = false;
            }
        }


        public bool IsOnline {
            get { return isOnline; }
        }
    }
}
