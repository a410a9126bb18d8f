/// <summary>
/// Names the four menu panels: main menu, vehicle selection, level selection and settings.
/// </summary>
public enum Panels
{
    MainMenu = 0,
    SelectVehicle = 1,
    SelectLevel = 2,
    Settings = 3
}
