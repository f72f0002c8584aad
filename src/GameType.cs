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

/// <summary>
/// States of a menu node; nodes start Inactive.
/// </summary>
public enum MenuState
{
    Inactive,
    Active,
    ChildActive
}

/// <summary>
/// The game modes a node behaviour is used with.
/// </summary>
public enum Usage
{
    Any,
    MainMenu,
    Offline,
    Online
}

/// <summary>
/// Kinds of single player game.
/// </summary>
public enum SingleGameType
{
    Campaign
}

/// <summary>
/// The sides of a battle.
/// </summary>
public enum Team
{
    Team1,
    Team2
}

/// <summary>
/// What a target is, in the order attackers may prefer them.
/// </summary>
public enum TargetType
{
    Tank,
    Base
}

/// <summary>
/// Whether an attacker keeps a visible target or switches to a better one.
/// </summary>
public enum ChangeTarget
{
    NoChange,
    ChangeToBetter
}
