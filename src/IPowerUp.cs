/// <summary>
/// Declares the refill, select and deselect calls of a power-up.
/// </summary>
public interface IPowerUp
{
	void Refill();
	void Select();
	void Deselect();
}
