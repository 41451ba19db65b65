/*
 * Mirrors a HealthComponent on a Slider. It subscribes to the health change event on Start and
 * removes the listener when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class HealthBar : MonoBehaviour
{
	[SerializeField]
	private HealthComponent health;
	
	private Slider slider;
	
	void Start()
	{
		slider = GetComponent<Slider>();
		
		slider.minValue = 0;
		
		health.HealthChangeEvent.AddListener(onHealthChange);
		
		// Pushes the current values once, so the bar is correct before the first change event
		// arrives.
		onHealthChange(health, health.HP);
	}
	
	private void onHealthChange(IHealth health, int hp)
	{
		slider.maxValue = health.MaxHP;
		slider.value = hp;
	}
	
	void OnDestroy()
	{
		if(health != null)
		{
			health.HealthChangeEvent.RemoveListener(onHealthChange);
		}
	}
}
