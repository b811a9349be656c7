/*
 * Loads game preferences from a JSON file in the client folder, shows them in the dialog's
 * controls, and on save writes them back, patches the [AutoLogin] section of Settings.ini, and
 * imports registry scripts for resolution, window mode and sound. The constructor loads the
 * preferences before filling the controls. SaveButton_Click copies the control state into that
 * same preferences object, then saves and applies it in a fixed order. Registry scripts are
 * imported through reg.exe from paths relative to the client folder, and a missing script is
 * skipped without notice.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace PellaDor;

public partial class SettingsWindow
{
    private readonly string _clientFolder;
    private readonly string _settingsPath;
    private GamePreferences _preferences;

    public SettingsWindow(string clientFolder)
    {
        InitializeComponent();
        _clientFolder = clientFolder;
        _settingsPath = Path.Combine(clientFolder, "renlavel_preferences.json");
        _preferences = LoadPreferences();
        LoadIntoControls();
    }

    /// <summary>
    /// A missing file, any read or parse error, or a JSON null all fall back to default
    /// preferences, so callers always get an object.
    /// </summary>
    private GamePreferences LoadPreferences()
    {
        try
        {
            if (File.Exists(_settingsPath))
                return JsonSerializer.Deserialize<GamePreferences>(File.ReadAllText(_settingsPath)) ?? new GamePreferences();
        }
        catch { }

        return new GamePreferences();
    }

    private void LoadIntoControls()
    {
        var target = $"{_preferences.ResolutionWidth}x{_preferences.ResolutionHeight}";
        // Index 2 is kept when no item's Tag matches the stored size, for example a stored
        // 1600x900 with no such item.
        ResolutionComboBox.SelectedIndex = 2;

        for (int i = 0; i < ResolutionComboBox.Items.Count; i++)
        {
            // Tags are compared, ignoring case, against "WIDTHxHEIGHT" built from the stored
            // values, so 1280 and 1024 give "1280x1024".
            if (ResolutionComboBox.Items[i] is System.Windows.Controls.ComboBoxItem item && string.Equals(item.Tag?.ToString(), target, StringComparison.OrdinalIgnoreCase))
            {
                ResolutionComboBox.SelectedIndex = i;
                break;
            }
        }

        WindowRadio.IsChecked = _preferences.WindowMode;
        FullscreenRadio.IsChecked = !_preferences.WindowMode;
        SoundCheckBox.IsChecked = _preferences.SoundEnabled;
        UserTextBox.Text = _preferences.UserName;
        AutoLoginCheckBox.IsChecked = _preferences.AutoLogin;
    }

    private void SaveButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Only an item whose Tag is a string can be saved, and that tag must have the form
        // "WIDTHxHEIGHT".
        if (ResolutionComboBox.SelectedItem is not System.Windows.Controls.ComboBoxItem item || item.Tag is not string tag)
        {
            System.Windows.MessageBox.Show("Selecione uma resolução.", "Configurações", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            return;
        }

        // "1024x768" splits into "1024" and "768". A tag without exactly one 'x', or with a
        // non-numeric half, is rejected.
        var parts = tag.Split('x');
        if (parts.Length != 2 || !int.TryParse(parts[0], out int width) || !int.TryParse(parts[1], out int height))
        {
            System.Windows.MessageBox.Show("Resolução inválida.", "Configurações", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            return;
        }

        _preferences.ResolutionWidth = width;
        _preferences.ResolutionHeight = height;
        _preferences.WindowMode = WindowRadio.IsChecked == true;
        _preferences.SoundEnabled = SoundCheckBox.IsChecked == true;
        _preferences.UserName = UserTextBox.Text.Trim();
        _preferences.AutoLogin = AutoLoginCheckBox.IsChecked == true;

        // The preferences are saved to JSON before Settings.ini or the registry is touched.
        File.WriteAllText(_settingsPath, JsonSerializer.Serialize(_preferences, new JsonSerializerOptions { WriteIndented = true }));
        UpdateClientAutoLogin(_preferences.UserName, _preferences.AutoLogin);
        ApplyResolution(width, height, tag);
        ApplyReg(_preferences.WindowMode ? "Scripts/_window_mode.reg" : "Scripts/_fullscreen_mode.reg");
        ApplyReg(_preferences.SoundEnabled ? "Scripts/Sound&MusicON.reg" : "Scripts/Sound&MusicOFF.reg");

        DialogResult = true;
        Close();
    }

    /// <summary>
    /// Only the User= and SaveData= lines inside the [AutoLogin] section are rewritten, and other
    /// lines are kept as they are. Nothing is added if the file or either key is absent.
    /// </summary>
    private void UpdateClientAutoLogin(string userName, bool autoLogin)
    {
        var settingsPath = Path.Combine(_clientFolder, "Settings.ini");
        if (!File.Exists(settingsPath))
            return;

        var lines = File.ReadAllLines(settingsPath).ToList();
        var inSection = false;

        for (int i = 0; i < lines.Count; i++)
        {
            if (lines[i].Trim().Equals("[AutoLogin]", StringComparison.OrdinalIgnoreCase))
            {
                inSection = true;
                continue;
            }

            // The section ends at the next line that starts with '['.
            if (inSection && lines[i].StartsWith("["))
                inSection = false;

            if (!inSection)
                continue;

            // Quotes are removed from the name so the quoted value stays well formed. A name a"b
            // is written as User= "ab".
            if (lines[i].TrimStart().StartsWith("User=", StringComparison.OrdinalIgnoreCase))
                lines[i] = "User= \"" + userName.Replace("\"", "") + "\"";
            else if (lines[i].TrimStart().StartsWith("SaveData=", StringComparison.OrdinalIgnoreCase))
                lines[i] = "SaveData= " + (autoLogin ? "1" : "0");
        }

        File.WriteAllLines(settingsPath, lines);
    }

    /// <summary>
    /// The script named after the tag is used if it exists. Otherwise the width picks a fallback:
    /// 1366 selects 1280x1024, and 800 selects 1024x768.
    /// </summary>
    private void ApplyResolution(int width, int height, string tag)
    {
        var regPath = "Scripts/" + tag + ".reg";
        if (File.Exists(Path.Combine(_clientFolder, regPath.Replace('/', Path.DirectorySeparatorChar))))
            ApplyReg(regPath);
        else if (width >= 1280)
            ApplyReg("Scripts/1280x1024.reg");
        else
            ApplyReg("Scripts/1024x768.reg");
    }

    private void ApplyReg(string relativePath)
    {
        var path = Path.Combine(_clientFolder, relativePath.Replace('/', Path.DirectorySeparatorChar));
        if (!File.Exists(path))
            return;

        try
        {
            var startInfo = new System.Diagnostics.ProcessStartInfo
            {
                FileName = "reg.exe",
                Arguments = $"import \"{path}\"",
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using var process = System.Diagnostics.Process.Start(startInfo);
            // Waits at most five seconds for the import. The null check covers Start returning no
            // process, and any error from starting reg.exe is swallowed.
            process?.WaitForExit(5000);
        }
        catch { }
    }

    private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Closing with false tells the caller that nothing was saved.
        DialogResult = false;
        Close();
    }
}
