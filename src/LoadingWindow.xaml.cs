/*
 * Shows a splash window whose background comes from a file path, or from an embedded resource if
 * the file is missing or unreadable. If neither loads, it falls back to a plain status message. A
 * dispatcher timer, started when the window loads and stopped when it closes, moves the progress
 * bar slowly toward 92 and now and then rotates through the status messages. Callers can set the
 * status text directly, but the next rotation overwrites it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Threading;

namespace PellaDor;

public partial class LoadingWindow : Window
{
    private readonly string[] _statuses = new[]
    {
        "Iniciando o cliente...",
        "Carregando recursos do jogo...",
        "Preparando o mundo de RenlaVel..."
    };

    private readonly DispatcherTimer _timer;
    /// <summary>
    /// Progress starts at 8 so the bar is never shown empty. It grows only while below 92, so it
    /// tops out below 93.4.
    /// </summary>
    private double _progress = 8;
    private int _statusIndex;

    public LoadingWindow(string imagePath)
    {
        InitializeComponent();
        LoadBackground(imagePath);

        // At 1.4 per 180 ms tick, going from 8 to about 92 takes 60 ticks, roughly 10.8 seconds.
        _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(180) };
        _timer.Tick += (_, _) => AdvanceProgress();
        Loaded += (_, _) => _timer.Start();
        // Stopping on Closed keeps the timer from ticking on a window that is no longer shown.
        Closed += (_, _) => _timer.Stop();
    }

    public void SetStatus(string status)
    {
        LoadingStatusText.Text = status;
    }

    private void LoadBackground(string imagePath)
    {
        // The file path is tried first, and the embedded image is used only when the file attempt
        // returns null.
        var bitmap = TryLoadFromFile(imagePath) ?? TryLoadEmbeddedImage();
        if (bitmap is not null)
        {
            BackgroundImage.Source = bitmap;
        }
        else
        {
            // With no image, the default background stays and only the text changes.
            LoadingStatusText.Text = "Carregando o cliente...";
        }
    }

    private static BitmapImage? TryLoadFromFile(string imagePath)
    {
        if (!File.Exists(imagePath))
        {
            return null;
        }

        try
        {
            using var stream = File.OpenRead(imagePath);
            return LoadBitmap(stream);
        }
        catch
        {
            // Any read or decode failure becomes null, which lets the caller fall through to the
            // embedded image.
            return null;
        }
    }

    private static BitmapImage? TryLoadEmbeddedImage()
    {
        try
        {
            var resource = Application.GetResourceStream(
                new Uri("/PellaDor;component/wp2445557.jpg", UriKind.Relative));
            return resource is null ? null : LoadBitmap(resource.Stream);
        }
        catch
        {
            return null;
        }
    }

    private static BitmapImage? LoadBitmap(Stream stream)
    {
        // LoadBitmap disposes the stream it is given, so callers must not reuse it.
        using (stream)
        {
            // The data is copied into memory and decoded at EndInit because of OnLoad. Freeze then
            // makes the bitmap read-only and usable from any thread once the source stream is
            // closed.
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            buffer.Position = 0;

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = buffer;
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }
    }

    private void AdvanceProgress()
    {
        if (_progress < 92)
        {
            _progress += 1.4;
        }

        LoadingProgress.Value = _progress;

        // Progress is truncated before the modulo test, so the message changes only on steps
        // landing in a multiple-of-18 band; the step to 90.6 counts as 90 and triggers one. After
        // the cap the integer part stays at 92 or 93, so the text stops changing.
        if ((int)_progress % 18 == 0)
        {
            // The index wraps modulo the three messages. Since it starts at 0, the first rotation
            // shows the second message.
            _statusIndex = (_statusIndex + 1) % _statuses.Length;
            LoadingStatusText.Text = _statuses[_statusIndex];
        }
    }
}
