/// <summary>
/// TOUCH is first: EventSystemController starts as TOUCH, so on Android TV its Awake really
/// switches to GAMEPAD (turning gamepad navigation on) before it locks the device.
/// </summary>
public enum Controltypes
{
    TOUCH,
    GAMEPAD,
    TILT
}
