/*
 * Holds the update manifest, read with case-insensitive names, and a command paired with its
 * description.
 */
namespace PellaDor;

public sealed class Manifest
{
    /// <summary>
    /// Compared with the integer in the local version file. A missing value reads as 0.
    /// </summary>
    public int Version { get; set; }
    public bool Critical { get; set; }
    public string BaseUrl { get; set; } = "";
    public string LastUpdate { get; set; } = "Ainda não informado";
    public List<ManifestFile> Files { get; set; } = new();
}
/// <summary>
/// Path is relative to the client folder, Size is in bytes, and Md5 is hex compared
/// case-insensitively.
/// </summary>
public sealed class ManifestFile { public string Path { get; set; } = ""; public string Md5 { get; set; } = ""; public long Size { get; set; } }
public sealed class PlayerCommand { public string Command { get; set; } = ""; public string Description { get; set; } = ""; }
