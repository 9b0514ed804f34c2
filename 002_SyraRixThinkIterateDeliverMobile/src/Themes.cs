public enum Themes
{
    Unknown = 0,
    Default = 2,
    Dark = 4,
    Light = 8
}
