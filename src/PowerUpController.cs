/*
 * Tracks the power-ups in use: using one already held refills the held instance, while a new one
 * is selected and added.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpController : MonoBehaviour
{
	public List<PowerUp> powerUpsInUse;
	
	void Start() {
		powerUpsInUse = new List<PowerUp>();
	}
	
	public void UsePowerUp(PowerUp powerUp)
	{
		// IndexOf compares through PowerUp's IEquatable by name, so a different instance with the
		// same name counts as held.
		int index = powerUpsInUse.IndexOf(powerUp);
		if(index > -1)
		{
			PowerUp powerUpCopy = powerUpsInUse[index];
			powerUpCopy.Refill();
		}
		else
		{
			powerUp.Select();
			powerUpsInUse.Add(powerUp);
		}
	}
}
