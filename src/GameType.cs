using System;

/// <summary>
/// Enum representing the <see cref="Game"/>'s gameMode.
/// </summary>
public enum GameType
{
    SinglePlayer,
    MultiPlayer
}

/// <summary>
/// Enum which represents the states a toggle can be set to.
/// </summary>
/// <remarks>
/// Takes advantage of the fact enums evaluate to 0 as default.
/// </remarks>
public enum ToggleAction
{
    Ignore,
    Enable,
    Disable
}
