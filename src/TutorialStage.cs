/// <summary>
/// Tutorial steps in order, numbered 0 to 7, from the speed-up hint through nitro and refresh to
/// completion.
/// </summary>
internal enum TutorialStage
{
    SPEED_UP_INFO = 0, 
    SPEED_DOWN_INFO = 1,
    PRESS_ARROWS_INFO = 2, 
    SWITCH_CAMERA_INFO = 3,
    SWITCH_SLOW_MODE_INFO = 4,
    PRESS_NITRO_BUTTON_INFO = 5,
    PRESS_REFRESH_AUTO_INFO = 6,
	COMPLETE_TUTORIAL_INFO = 7
}
