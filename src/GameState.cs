/// <summary>
/// Состояния игры
/// </summary>
[System.Serializable]
public enum GameState
{
	LOAD = 0,                // загрузка
	MAIN_MENU = 1,           // главное меню
	PAUSE = 2,               // пауза
	GAMEPLAY = 3,
	REMOVE_ADS_WINDOW = 4,   // окно с удалением рекламы
	ADD_MONEY_WINDOW = 5,    // окно о начислении денег
	INFO_WINDOW = 6,          // информационное окно
	SELECT_CAR = 7,             // выбраннея машина
	SELECT_MAP = 8,              // выбранная карта
	SELECT_CAR_IN_GAME = 9,
	SELECT_MAP_IN_GAME = 10
}
