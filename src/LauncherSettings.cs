/*
 * Holds launcher server name, host and port, website and update-manifest addresses, and an
 * experience-rate label, each with a built-in default.
 */
using System.Text.Json;

namespace PellaDor;

public sealed class LauncherSettings
{
    public string ServerName { get; set; } = "RenlaVel";
    public string Host { get; set; } = "play.example";
    public int Port { get; set; } = 55901;
    public string WebsiteUrl { get; set; } = "https://play.example/";
    public string Experience { get; set; } = "10x EXP / 10x Master EXP";
    public string ManifestUrl { get; set; } = "https://play.example/updates/manifest.json";
}
