/*
 * Checks that the assembly holding Manifest embeds the compiled WPF resources, reading every key
 * from its g.resources stream and requiring each window's BAML and both images among them.
 */
using System.Collections;
using System.Resources;
using Xunit;

namespace PellaDor.Tests;

public class ResourcesTests
{
    [Fact]
    public void BuildHoldsEveryWindowAndBothImages()
    {
        // The stream is null when no resource has this name, so the NotNull check below fails
        // first.
        using var stream = typeof(Manifest).Assembly.GetManifestResourceStream("PellaDor.g.resources");
        Assert.NotNull(stream);
        using var reader = new ResourceReader(stream);
        var names = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToList();

        // mainwindow.baml is what App.xaml's StartupUri opens; the images back MainWindow and LoadingWindow.
        foreach (var name in new[] { "mainwindow.baml", "settingswindow.baml", "commandswindow.baml", "loadingwindow.baml", "background_fhd.jpg", "wp2445557.jpg" })
            Assert.Contains(name, names);
    }
}
