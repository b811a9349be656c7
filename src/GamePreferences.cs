/*
 * Holds the game client's saved name, login, window, resolution and sound choices, defaulting to
 * 1024×768 with sound on.
 */
using System.Text.Json;

namespace PellaDor;

public sealed class GamePreferences
{
    public string UserName { get; set; } = "";
    public bool AutoLogin { get; set; }
    public bool WindowMode { get; set; }
    public int ResolutionWidth { get; set; } = 1024;
    public int ResolutionHeight { get; set; } = 768;
    public bool SoundEnabled { get; set; } = true;
}
