/// <summary>
/// PowerUp named "Rocket"; its own Refill, Select and Deselect have empty bodies.
/// </summary>
public class Rocket : PowerUp, IPowerUp
{
	public Rocket()
	{
		name = "Rocket";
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
