/// <summary>
/// Режим управления
/// </summary>
public enum ControlMode
{
    Simple = 1, // С кнопками
    Mobile = 2, // Улучшенный гироскоп
}
