/// <summary>
/// Theme values: Unknown is 0, and Default, Dark and Light are distinct powers of two. Every alias
/// name below equals either Dark or Light.
/// </summary>
public enum Themes
{
    Unknown = 0,
    Default = 2,
    Dark = 4,
    Light = 8,
    // names 003 uses
    AppTheme = Light, Colorful = Light, DarkTheme = Dark, DayTheme = Light, DefaultBlueTheme = Light, DefaultDarkTheme = Dark, LightTheme = Light, Ministry = Dark, R_LifeLoveHappiness_Light = Light, ThemeRedActive = Light, White = Light, dark = Dark, dayMode = Light, light = Light, Neon = Dark, Classic = Light
}
