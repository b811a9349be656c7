/*
 * Runs the launcher window. On load it reads or creates the settings file, probes the game server
 * over TCP, then checks the remote manifest and downloads any files whose size or MD5 differ from
 * it. RunUpdateAsync drives this flow and shares _manifest and _criticalUpdateRequired with the
 * play button, which stays disabled while a critical update is pending or main.exe is missing.
 * Downloads land as .muztmp temporaries and replace the originals only after both checks pass. The
 * launcher's own executable is instead handed to a generated batch script that swaps it in after
 * this process exits.
 */
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.Json;
using System.Windows;
using System.Windows.Media;
using System.Diagnostics;
namespace PellaDor;

public partial class MainWindow : Window
{
    /// <summary>
    /// One client serves the manifest request and every file download, and each request may take up
    /// to 15 minutes.
    /// </summary>
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromMinutes(15) };
    /// <summary>
    /// Set by each update run and read by the critical-file check, the download loop and the error
    /// handler. It is null until a manifest has been fetched.
    /// </summary>
    private Manifest? _manifest;
    private const string LauncherFileName = "MuLauncher.exe";
    /// <summary>
    /// True when the manifest marks the update critical and the local files lag behind it. It
    /// blocks both the play button and the Play click.
    /// </summary>
    private bool _criticalUpdateRequired;
    /// <summary>
    /// The client files, settings, version markers and logs all live beside the executable.
    /// </summary>
    private readonly string _clientFolder = AppContext.BaseDirectory;
    private string SettingsPath => Path.Combine(_clientFolder, "launcher_settings.json");
    /// <summary>
    /// Holds the last fully applied manifest version as plain integer text.
    /// </summary>
    private string VersionPath => Path.Combine(_clientFolder, "version");
    private LauncherSettings _settings = new();
    /// <summary>
    /// Keeps the startup run and the check button from overlapping. The handlers run on the UI
    /// thread, so a plain bool is enough.
    /// </summary>
    private bool _updateRunning;
    /// <summary>
    /// Set when a version.updating marker survives from an earlier self-update, which forces a full
    /// check instead of the quick path.
    /// </summary>
    private bool _launcherUpdated;

    public MainWindow()
    {
        InitializeComponent();
        LoadBackground();
        // Settings, the server probe and the update check start once the window has loaded, and
        // they run one after another.
        Loaded += async (_, _) => await InitializeAsync();
    }
    private void LoadBackground()
    {
        // A file beside the executable wins over the copy embedded in the assembly. If neither
        // loads, the source set in XAML stays.
        var image = TryLoadBackgroundFromFile() ?? TryLoadBackgroundEmbedded();
        if (image is not null) BackgroundImage.Source = image;
    }
    private static System.Windows.Media.Imaging.BitmapImage? TryLoadBackgroundFromFile()
    {
        var path = Path.Combine(AppContext.BaseDirectory, "background_fhd.jpg");
        if (!File.Exists(path)) return null;
        // Any read or decode error falls through to the embedded image.
        try { using var stream = File.OpenRead(path); return LoadBackgroundBitmap(stream); }
        catch { return null; }
    }
    private static System.Windows.Media.Imaging.BitmapImage? TryLoadBackgroundEmbedded()
    {
        try
        {
            var resource = Application.GetResourceStream(new Uri("/PellaDor;component/background_fhd.jpg", UriKind.Relative));
            return resource is null ? null : LoadBackgroundBitmap(resource.Stream);
        }
        catch { return null; }
    }
    /// <summary>
    /// OnLoad caching decodes every pixel at EndInit, so the source can be disposed right after.
    /// Freeze makes the bitmap immutable and usable across threads.
    /// </summary>
    private static System.Windows.Media.Imaging.BitmapImage LoadBackgroundBitmap(Stream stream)
    {
        using (stream)
        {
            // Copying into memory first frees the bitmap from the caller's stream, which is
            // disposed when this method returns.
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            memory.Position = 0;
            var bitmap = new System.Windows.Media.Imaging.BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            bitmap.StreamSource = memory;
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }
    }

    private async Task InitializeAsync()
    {
        LoadSettings();
        // The marker is written just before a self-update and deleted by the updater script, so
        // finding it means the swap did not complete.
        if (File.Exists(Path.Combine(_clientFolder, "version.updating"))) _launcherUpdated = true;
        HostText.Text = "Site: " + _settings.WebsiteUrl;
        SeasonText.Text = "Versão: Season 4";
        ExperienceText.Text = "Experiência: " + _settings.Experience;
        await CheckServerAsync();
        await RunUpdateAsync(true);
    }

    private void LoadSettings()
    {
        // Any read or parse failure is logged, and the default settings stay in place.
        try
        {
            // Without a file, the defaults are written out as indented JSON so they can be edited.
            if (File.Exists(SettingsPath))
            {
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                // Property names match case-insensitively, and a JSON literal null falls back to
                // the defaults.
                _settings = JsonSerializer.Deserialize<LauncherSettings>(File.ReadAllText(SettingsPath), options) ?? new LauncherSettings();
            }
            else File.WriteAllText(SettingsPath, JsonSerializer.Serialize(_settings, new JsonSerializerOptions { WriteIndented = true }));
        }
        catch { ShowLog("Falha ao carregar configuração."); }
    }

    private async Task CheckServerAsync()
    {
        try
        {
            using var tcp = new TcpClient();
            // WaitAsync caps the attempt at four seconds and then throws TimeoutException, which
            // lands in the offline branch just like a refused connection.
            await tcp.ConnectAsync(_settings.Host, _settings.Port).WaitAsync(TimeSpan.FromSeconds(4));
            ServerStatusText.Text = "Servidor: ONLINE";
            ServerStatusText.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(87,199,122));
            ServerStatusIcon.Text = "\uE73E";
            ServerStatusIcon.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(87,199,122));
        }
        catch
        {
            ServerStatusText.Text = "Servidor: OFFLINE";
            ServerStatusText.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255,115,115));
            ServerStatusIcon.Text = "\uE783";
            ServerStatusIcon.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255,115,115));
        }
    }

    /// <summary>
    /// automatic is true only for the startup run. Only that run may take the quick path that skips
    /// hashing every file.
    /// </summary>
    private async Task RunUpdateAsync(bool automatic)
    {
        // A second request made while one is running is dropped, not queued.
        if (_updateRunning) return;
        _updateRunning = true;
        // Locks the check and settings buttons and refreshes Play while files may be changing.
        SetButtons(false);
        // The finally block runs on every exit, including the early returns, so the buttons are
        // always re-enabled and Play re-evaluated.
        try
        {
            StatusText.Text = automatic ? "Verificando atualizações..." : "Procurando atualizações...";
            _manifest = await LoadManifestAsync();
            // Network and HTTP failures throw and reach the catch below. This branch only covers a
            // manifest body that deserializes to null.
            if (_manifest is null) { StatusText.Text = "Não foi possível consultar atualizações."; CriticalText.Text = "Verifique sua conexão com a internet."; ShowLog("Falha ao consultar atualizações."); return; }
            VersionText.Text = $"Cliente: v{_manifest.Version}";
            LastUpdateText.Text = "Última atualização: " + _manifest.LastUpdate;
            var local = ReadLocalVersion();
            // The quick path needs the same version number, no pending self-update and valid
            // critical files, and it hashes only those five files. Manual runs always fall through
            // to the full per-file comparison.
            if (automatic && !_launcherUpdated && local == _manifest.Version && CriticalFilesAreValid())
            {
                UpdateProgress.Value = 100;
                ProgressText.Text = "Cliente atualizado";
                TransferText.Text = "Versão já conferida";
                StatusText.Text = "Nenhuma atualização necessária.";
                CriticalText.Text = ""; _criticalUpdateRequired = false;
                ShowLog("Cliente atualizado. Verificação rápida concluída.");
                return;
            }
            // Hashes every listed file. An entry whose path leaves the client folder throws here
            // and aborts the run.
            var files = _manifest.Files.Where(NeedsUpdate).ToList();
            // Example: a critical manifest at version 12 with a local version of 11 locks play
            // even when no file differs, until the version is written below.
            _criticalUpdateRequired = _manifest.Critical && (local < _manifest.Version || files.Count > 0);
            if (_launcherUpdated) ShowLog("Launcher atualizado. Reinicie para aplicar.");
            // Recording the version here lets the next automatic start take the quick path.
            if (files.Count == 0) { WriteLocalVersion(_manifest.Version); UpdateProgress.Value = 100; ProgressText.Text = "Cliente atualizado"; TransferText.Text = "Nenhum arquivo novo"; StatusText.Text = "Nenhuma atualização necessária."; CriticalText.Text = ""; _criticalUpdateRequired = false; ShowLog("Cliente atualizado."); return; }
            await DownloadFilesAsync(files);
            var pendingLauncher = Path.Combine(_clientFolder, LauncherFileName + ".muztmp");
            // The download loop leaves the launcher executable as a temporary, and the swap runs
            // only when that temporary exists. A true result means the process is shutting down,
            // so the version is not written.
            var launcherUpdated = File.Exists(pendingLauncher) && await ApplyLauncherUpdateAsync(pendingLauncher);
            if (!launcherUpdated) {
                // Reached when the downloaded launcher matches the current one or the swap could
                // not start. The leftover temporary is removed.
                if (File.Exists(pendingLauncher)) File.Delete(pendingLauncher);
                WriteLocalVersion(_manifest.Version); UpdateProgress.Value = 100; ProgressText.Text = "Atualização concluída"; StatusText.Text = "Cliente atualizado com sucesso."; CriticalText.Text = ""; _criticalUpdateRequired = false;
            }
        }
        catch (Exception ex) {
            StatusText.Text = "Erro ao atualizar cliente.";
            // A critical manifest keeps play blocked after a failure. Otherwise play depends only
            // on main.exe existing.
            CriticalText.Text = _manifest?.Critical == true
                ? "Atualização crítica pendente. O jogo está bloqueado."
                : "Consulte launcher_error.log para ver o motivo.";
            _criticalUpdateRequired = _manifest?.Critical == true;
            ProgressText.Text = "Falha na atualização";
            ShowLog("Falha: " + ex.Message);
            WriteErrorLog(ex);
        }
        finally { _updateRunning = false; SetButtons(true); RefreshPlayButton(); }
    }

    /// <summary>
    /// Throws on network errors and on a non-success status. It returns null only when the body is
    /// JSON null.
    /// </summary>
    private async Task<Manifest?> LoadManifestAsync()
    {
        using var response = await Http.GetAsync(_settings.ManifestUrl, HttpCompletionOption.ResponseHeadersRead);
        response.EnsureSuccessStatusCode();
        using var stream = await response.Content.ReadAsStreamAsync();
        return await JsonSerializer.DeserializeAsync<Manifest>(stream, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
    }

    /// <summary>
    /// True when the file is missing, its length differs or its MD5 differs. The length is checked
    /// first, so a mismatched size skips hashing.
    /// </summary>
    private bool NeedsUpdate(ManifestFile file)
    {
        string relativePath = NormalizeRelativePath(file.Path);
        string path = Path.Combine(_clientFolder, relativePath);
        if (!File.Exists(path)) return true;
        var info = new FileInfo(path);
        // Md5 returns lowercase hex, so the case-insensitive compare also accepts uppercase hashes
        // in the manifest.
        return info.Length != file.Size || !string.Equals(Md5(path), file.Md5, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Used only by the quick path. Entries are matched by exact path text, so a critical file that
    /// is absent, or listed with a leading slash or folder, fails the check and forces a full scan.
    /// </summary>
    private bool CriticalFilesAreValid()
    {
        if (_manifest is null) return false;
        string[] criticalFiles = { "main.exe", "main.premium", "Main.dll", "MHPClient.dll", "MHPVerify.dll" };
        foreach (var name in criticalFiles)
        {
            var file = _manifest.Files.FirstOrDefault(item => string.Equals(item.Path, name, StringComparison.OrdinalIgnoreCase));
            if (file is null || NeedsUpdate(file)) return false;
        }
        return true;
    }

    /// <summary>
    /// Each file is downloaded to destination + ".muztmp", its size and MD5 are verified, and it is
    /// then moved into place. The first failure deletes that temporary and throws, which keeps the
    /// files already moved and skips the rest.
    /// </summary>
    private async Task DownloadFilesAsync(List<ManifestFile> files)
    {
        if (_manifest is null) return;
        // Forces exactly one slash between the base and the relative path, whether or not BaseUrl
        // ends with one.
        var baseUrl = _manifest.BaseUrl.TrimEnd('/') + "/";
        // Progress counts bytes across all files. With files of 1 MB and 3 MB, finishing the first
        // shows 25%.
        long total = files.Sum(x => x.Size);
        long done = 0;
        foreach (var file in files)
        {
            string relative = NormalizeRelativePath(file.Path);
            string destination = Path.Combine(_clientFolder, relative);
            string temporary = destination + ".muztmp";
            try
            {
                // Manifest paths may name subfolders that do not exist yet.
                Directory.CreateDirectory(Path.GetDirectoryName(destination)!);

                // Shows this file's name at the percentage reached so far, before any of its bytes
                // arrive.
                ProgressText.Text = $"{(int)UpdateProgress.Value}% - {relative}";

                // Backslashes from the local path become URL separators, so "Data\Item.bmp" is
                // requested as "Data/Item.bmp" under the base.
                using var response = await Http.GetAsync(baseUrl + relative.Replace('\\', '/'), HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();
                using var source = await response.Content.ReadAsStreamAsync();

                // Writing to the temporary leaves the existing file intact until the new one
                // passes both checks.
                using (var output = new FileStream(temporary, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true))
                {
                    var buffer = new byte[81920];
                    long fileDone = 0;
                    int read;

                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        await output.WriteAsync(buffer, 0, read);
                        fileDone += read;

                        long current = done + fileDone;
                        // A total of 0 shows 100 instead of dividing by zero.
                        UpdateProgress.Value = total == 0 ? 100 : current * 100.0 / total;
                        ProgressText.Text = $"{(int)UpdateProgress.Value}% - {relative}";
                        TransferText.Text = FormatBytes(current) + " / " + FormatBytes(total);
                    }
                }

                // The length check runs first because it needs no hashing.
                if (new FileInfo(temporary).Length != file.Size)
                    throw new InvalidDataException("Tamanho recebido diferente do manifesto");

                if (!string.Equals(Md5(temporary), file.Md5, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidDataException("Hash do arquivo diferente do manifesto");

                // The running launcher cannot be overwritten, so its verified temporary is left
                // for RunUpdateAsync to pass to the updater script. The ordinal, exact compare
                // matches only the root-level name.
                if (relative == LauncherFileName)
                {
                    done += file.Size;
                    ShowLog("Atualizado: " + relative);
                    continue;
                }

                // Overwriting replaces an outdated or corrupt file in one step.
                File.Move(temporary, destination, true);

                done += file.Size;

                UpdateProgress.Value = total == 0 ? 100 : done * 100.0 / total;
                ProgressText.Text = $"{(int)UpdateProgress.Value}% - {relative}";
                TransferText.Text = FormatBytes(done) + " / " + FormatBytes(total);
                ShowLog("Atualizado: " + relative);
            }
            catch (Exception ex)
            {
                // Cleanup errors are ignored, so the original failure is the one reported.
                try
                {
                    if (File.Exists(temporary))
                        File.Delete(temporary);
                }
                catch
                {
                }

                // Wrapping the error with the relative path lets the log and status show which
                // file failed.
                throw new IOException("Falha no arquivo '" + relative + "': " + ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// Returns false, after deleting the temporary, when the download matches the current launcher
    /// or any step fails. Returns true after starting the updater script and shutting the
    /// application down. A missing current launcher makes hashing throw, which also ends in false.
    /// </summary>
    private async Task<bool> ApplyLauncherUpdateAsync(string downloadedPath)
    {
        try
        {
            string target = Path.Combine(_clientFolder, LauncherFileName);
            if (string.Equals(Md5(downloadedPath), Md5(target), StringComparison.OrdinalIgnoreCase)) { File.Delete(downloadedPath); return false; }
            // The marker tells the next start that a swap was pending, and version "0" forces a
            // full check if the script never finishes.
            File.WriteAllText(Path.Combine(_clientFolder, "version.updating"), "1");
            File.WriteAllText(VersionPath, "0");
            string script = Path.Combine(_clientFolder, "renlavel_updater.bat");
            File.WriteAllText(script, BuildUpdaterBatch(), System.Text.Encoding.UTF8);
            // Passes the temporary and target paths to the script as its first and second
            // arguments, with no console window.
            Process.Start(new ProcessStartInfo {
                FileName = "cmd.exe",
                Arguments = $"/c call \"{script}\" \"{downloadedPath}\" \"{target}\"",
                WorkingDirectory = _clientFolder,
                UseShellExecute = false,
                CreateNoWindow = true
            });
            // Close may throw while shutting down. Shutdown ends this process, so the script's
            // wait loop can move on.
            try { Close(); } catch { }
            Application.Current.Shutdown();
            return true;
        }
        catch {
            try { File.Delete(downloadedPath); } catch { }
            return false;
        }
    }

    /// <summary>
    /// The script polls the task list once a second until no launcher process remains. It then
    /// moves the new file over the target, deletes both version markers so the restarted launcher
    /// does a full check, and starts it.
    /// </summary>
    private static string BuildUpdaterBatch()
    {
        return "@echo off\r\n" +
            "setlocal\r\n" +
            "set \"NEW=%~1\"\r\n" +
            "set \"TARGET=%~2\"\r\n" +
            ":wait\r\n" +
            "tasklist /FI \"IMAGENAME eq MuLauncher.exe\" 2>nul | find /I \"MuLauncher.exe\" >nul\r\n" +
            "if not errorlevel 1 (\r\n" +
            "  timeout /t 1 /nobreak >nul\r\n" +
            "  goto wait\r\n" +
            ")\r\n" +
            "move /y \"%NEW%\" \"%TARGET%\" >nul 2>&1\r\n" +
            "if exist \"%~dp0version.updating\" del /q \"%~dp0version.updating\" >nul 2>&1\r\n" +
            "if exist \"%~dp0version\" del /q \"%~dp0version\" >nul 2>&1\r\n" +
            "start \"\" \"%TARGET%\"\r\n" +
            "exit\r\n";
    }

    /// <summary>
    /// Converts both separator kinds and strips leading separators, so Path.Combine does not treat
    /// the value as rooted. It rejects any value whose full path falls outside the client folder.
    /// For example, "/Data/../main.exe" becomes "Data\..\main.exe" and passes, while "../x.dll"
    /// resolves above the folder and throws. The normalized relative form is returned, not the full
    /// path.
    /// </summary>
    private string NormalizeRelativePath(string value)
    {
        string normalized = value.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
        string full = Path.GetFullPath(Path.Combine(_clientFolder, normalized));
        string root = Path.GetFullPath(_clientFolder);
        if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase)) throw new InvalidDataException("Caminho inválido");
        return normalized;
    }

    /// <summary>
    /// A missing file and non-numeric text both give 0.
    /// </summary>
    private int ReadLocalVersion() => int.TryParse(File.Exists(VersionPath) ? File.ReadAllText(VersionPath).Trim() : "0", out var version) ? version : 0;
    private void WriteLocalVersion(int version) => File.WriteAllText(VersionPath, version.ToString());

    private static string Md5(string path)
    {
        using var md5 = MD5.Create();
        using var stream = File.OpenRead(path);
        // Lowercase hex of the 16-byte digest, 32 characters long.
        return Convert.ToHexString(md5.ComputeHash(stream)).ToLowerInvariant();
    }

    /// <summary>
    /// Values below 1 MiB show kilobytes with one decimal, larger ones megabytes with two: 512000
    /// gives "500.0 KB" and 3145728 gives "3.00 MB". The decimal mark follows the current culture.
    /// </summary>
    private static string FormatBytes(long value) => value < 1024 * 1024 ? $"{value / 1024.0:F1} KB" : $"{value / 1024.0 / 1024.0:F2} MB";
    private void ShowLog(string message) { LogBox.AppendText(message + Environment.NewLine); LogBox.ScrollToEnd(); }

    /// <summary>
    /// Appends a timestamped entry with the local version and the full exception text. Any failure
    /// while writing is swallowed, so logging never replaces the original error.
    /// </summary>
    private void WriteErrorLog(Exception exception)
    {
        try
        {
            string logPath = Path.Combine(_clientFolder, "launcher_error.log");
            string content =
                $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Versão local: {ReadLocalVersion()}{Environment.NewLine}" +
                $"{exception}{Environment.NewLine}{Environment.NewLine}";
            File.AppendAllText(logPath, content, System.Text.Encoding.UTF8);
        }
        catch
        {
        }
    }

    private void SetButtons(bool enabled) { CheckButton.IsEnabled = enabled; SettingsButton.IsEnabled = enabled; RefreshPlayButton(); }
    /// <summary>
    /// Play needs main.exe to be present and no critical update pending.
    /// </summary>
    private void RefreshPlayButton() => PlayButton.IsEnabled = File.Exists(Path.Combine(_clientFolder, "main.exe")) && !_criticalUpdateRequired;
    /// <summary>
    /// The event signature requires async void. RunUpdateAsync catches its own errors.
    /// </summary>
    private async void CheckButton_Click(object sender, RoutedEventArgs e) => await RunUpdateAsync(false);
    private void SettingsButton_Click(object sender, RoutedEventArgs e) { var window = new SettingsWindow(_clientFolder) { Owner = this }; if (window.ShowDialog() == true) ShowLog("Configurações salvas."); }
    private void CommandsButton_Click(object sender, RoutedEventArgs e) => new CommandsWindow { Owner = this }.ShowDialog();

    /// <summary>
    /// Hides this window behind a splash, starts main.exe, and polls every 180 ms for up to 10
    /// seconds until the game shows a main window or exits. An early exit restores the launcher.
    /// Otherwise, even when the deadline passes with no window, the launcher closes after a short
    /// message.
    /// </summary>
    private async void PlayButton_Click(object sender, RoutedEventArgs e)
    {
        // Checked again here because the button state is refreshed only after update runs.
        if (_criticalUpdateRequired)
        {
            MessageBox.Show("Existe uma atualização crítica pendente.", "RenlaVel", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        var executable = Path.Combine(_clientFolder, "main.exe");
        if (!File.Exists(executable)) { MessageBox.Show("main.exe não foi encontrado.", "RenlaVel", MessageBoxButton.OK, MessageBoxImage.Error); return; }
        // Any failure brings the launcher back, re-enables Play and shows the error message.
        try
        {
            PlayButton.IsEnabled = false;
            var splash = new LoadingWindow(Path.Combine(_clientFolder, "wp2445557.jpg"));
            splash.Show(); Hide();
            var process = Process.Start(new ProcessStartInfo { FileName = executable, WorkingDirectory = _clientFolder, UseShellExecute = true })
                ?? throw new InvalidOperationException("Não foi possível iniciar o jogo.");
            splash.SetStatus("Carregando o jogo...");
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!process.HasExited && DateTime.UtcNow < deadline)
            {
                // Refresh is needed because Process caches MainWindowHandle after its first read.
                process.Refresh();
                if (process.MainWindowHandle != IntPtr.Zero) break;

                await Task.Delay(180);
            }

            if (process.HasExited)
            {
                splash.Close(); Show(); PlayButton.IsEnabled = true;
                MessageBox.Show("O cliente do jogo foi encerrado durante a inicialização. Verifique o MuError.log.", "RenlaVel", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            splash.SetStatus("RenlaVel está pronto. Boa aventura.");
            await Task.Delay(700); splash.Close(); Close();
        }
        catch (Exception ex) { Show(); PlayButton.IsEnabled = true; MessageBox.Show("Não foi possível iniciar o jogo. " + ex.Message, "RenlaVel", MessageBoxButton.OK, MessageBoxImage.Error); }
    }

    private void ExitButton_Click(object sender, RoutedEventArgs e) => Close();
}
