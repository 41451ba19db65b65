/*
 * Tracks up to two energy charges and a refill deadline in PlayerPrefs, and keeps the start
 * button, energy icons, buy button and countdown text in step with them. Start locks the start
 * button and starts a loop that keeps fetching the current UTC time from a web service. Each
 * finished fetch hides the loading banner and calls RefreshCounter, which turns expired deadlines
 * into charges. Update redraws the countdown every frame while it is visible. The static
 * RemoveEnergy spends a charge but changes only stored values, so the screen updates on the next
 * RefreshCounter.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
namespace Telsafen.Kepler.Client.Storage
{
	public class EnergyController : MonoBehaviour
	{
		/// <summary>
		/// Two is also the highest count that RefreshCounter and RemoveEnergy handle.
		/// </summary>
		private const int StartEnergyCounter = 2; // стартовые энергии

		/// <summary>
		/// These PlayerPrefs keys hold the saved state, so changing them loses every player's
		/// stored energy and deadline.
		/// </summary>
		private const string Energy = "energyCounter"; // эти переменные устанавливают время и количество энергии для игрока
		private const string TimeEnergy = "timeEnergy";

		private DateTime endTimeForAddEnergy;
		/// <summary>
		/// Holds the last successfully parsed server time, and stays at DateTime's default until a
		/// fetch parses.
		/// </summary>
		private DateTime timeUtcNow;
		private TimeSpan duration;

		[SerializeField]
        private GameObject loadGameBanner;
		[SerializeField]
        private GameObject mainMenu;
		[SerializeField]
		private GameObject buyEnergyMenu;

		[SerializeField]
		private GameObject[] energyIcon;
		[SerializeField]
		private Sprite[] energySprites;//0 - пустая энергия; 1 - активная энергия
		[SerializeField]
		private Button startButton;
		[SerializeField]
		private Button buyEnergy;
		[SerializeField]
		private Button showAdsButton;
		[SerializeField]
		private Text textEnergy;

		private string timeUrl = "http://www.timeapi.org/utc/now"; //УЗНАЕМ ВРЕМЯ

		public static int userEnergyCounter 
		{  
			get  
			{ 
				// Reads 0 when nothing has been stored yet.
				return PlayerPrefs.GetInt(Energy, 0);
			} 
			set 
			{ 
				PlayerPrefs.SetInt(Energy, value);
			} 
		}// get set значения энергии
		/// <summary>
		/// The deadline is stored as DateTime.ToString text and read back with DateTime.TryParse.
		/// </summary>
		public static string userTimeCounter 
		{  
			get  
			{ 
				 return PlayerPrefs.GetString(TimeEnergy);
			} 
			set
			{  
				 PlayerPrefs.SetString(TimeEnergy, value);
			} 
		}

		private void Start()
		{
			// Every handled case of RefreshCounter turns the button back on, so it stays locked
			// until the first fetch completes.
			startButton.interactable = false;
			StartCoroutine(TimeUtcLoad());
			// Before the tutorial the counter is reset to full. Afterwards the stored value is
			// kept.
			if (!GameplayStorage.HasPlayedTutorial) userEnergyCounter = StartEnergyCounter;
		}

		private IEnumerator TimeUtcLoad()//инфа о времени
		{
			// The loop never exits: each request starts right after the previous one, and a reply
			// that does not parse keeps the old time while the banner and counter still refresh.
			while (true)
			{
				WWW www = new WWW(timeUrl);
				yield return www;
				DateTime parsed;
				if (DateTime.TryParse (www.text, out parsed)) timeUtcNow = parsed;
				loadGameBanner.SetActive(false);//после того как время загружено, показываем меню
				RefreshCounter ();//обновим окошечко зарядки игрока относительно времени
			}
		}

		private void Update()
		{
			if (textEnergy.gameObject.activeSelf) 
			{
				DateTime.TryParse (userTimeCounter, out endTimeForAddEnergy);//сколько времени осталось до начисления
				duration = endTimeForAddEnergy - timeUtcNow.ToUniversalTime(); //конкретнее сколько
				if (duration.Seconds <= 0 && duration.Minutes == 0)
				{
					RefreshCounter ();
				}
				// Only the minute and second parts are shown, so 59 min 7 s reads "59:07".
				textEnergy.text = duration.Minutes.ToString () + ":" + duration.Seconds.ToString ("00");
			}
		}

		public void RefreshCounter()
		{
			switch (userEnergyCounter)
			{
			case(0):
				startButton.interactable = true;
				textEnergy.gameObject.SetActive(true);
				buyEnergy.gameObject.SetActive (true);
				// An expired deadline moves forward 60 minutes from the old deadline, not from
				// now, and then the method re-enters. For example, a deadline of 10:00 at 10:30
				// becomes 11:00 with one charge, and case 1 then shows one full icon.
				DateTime.TryParse(userTimeCounter, out endTimeForAddEnergy);
				duration = endTimeForAddEnergy - timeUtcNow.ToUniversalTime(); 	
				if (duration <= new TimeSpan(0,0,0,0))
				{
					userTimeCounter = endTimeForAddEnergy.AddMinutes (60).ToString ();
					userEnergyCounter++;
					RefreshCounter ();
					return;
				}
				energyIcon [0].GetComponent<Image> ().sprite = energySprites [0];
				energyIcon [1].GetComponent<Image> ().sprite = energySprites [0];
				break;
			case(1):
				startButton.interactable = true;
				textEnergy.gameObject.SetActive(true);
				buyEnergy.gameObject.SetActive (true);
				DateTime.TryParse(userTimeCounter, out endTimeForAddEnergy);
				duration = endTimeForAddEnergy - timeUtcNow.ToUniversalTime(); 	
				if (duration <= new TimeSpan(0,0,0,0))
				{
					// Here the deadline is left unchanged when the second charge is granted.
					userEnergyCounter++;
					RefreshCounter ();
					return;
				}
				energyIcon [0].GetComponent<Image> ().sprite = energySprites [1];
				energyIcon [1].GetComponent<Image> ().sprite = energySprites [0];
				break;
			case(2):
				startButton.interactable = true;
				// Hiding the countdown text also stops Update from recomputing it.
				textEnergy.gameObject.SetActive(false);
				buyEnergy.gameObject.SetActive (false);
				energyIcon [0].GetComponent<Image> ().sprite = energySprites [1];
				energyIcon [1].GetComponent<Image> ().sprite = energySprites [1];
				break;

			} 

		}//вычисление времени, чтобы узнать сколько осталось до начисления энергий

		public static void RemoveEnergy()
		{
			// With 2 charges, one is spent and a deadline one day ahead in UTC is set. With 1
			// charge, one is spent and the existing deadline is kept. With 0 charges nothing
			// changes.
			switch (userEnergyCounter) {
			case(2):
				userEnergyCounter--;
				userTimeCounter = DateTime.UtcNow.AddDays(1).ToString();
				break;
			case(1):
				userEnergyCounter--;
				break;
			}
		}
	}
}
