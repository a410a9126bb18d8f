/// <summary>
/// 0 is the human driver, 1 is AI control.
/// </summary>
public enum VehicleMode
{
	Player = 0,   // игрок
	AICar  = 1    // искусственный интеллект
}
