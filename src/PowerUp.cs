/*
 * Base power-up whose equality rests on name alone; Refill, Select and Deselect have empty bodies
 * here.
 */
using System;

[Serializable]
public class PowerUp : IPowerUp, IEquatable<PowerUp>
{
	public String name = string.Empty;
	
	public bool Equals(PowerUp other)
	{
		return other.name == this.name;
	}
	
	public void Refill()
	{
	}
	
	public void Select()
	{
	}
	
	public void Deselect()
	{
	}
}
