/// <summary>
/// Состояние полёта куска
/// </summary>
public enum FlyType
{
    Free = 0, //свободный
    Follow = 1, // догоняет камеру
    Catched = 2, //уже был пойман
    AfterCatched = 3 //летит в противоположную сторону 
}
