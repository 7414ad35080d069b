using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using NucConfiguration.API;

namespace NucConfiguration;

/// <summary>
/// The settings file: one JSON file in the given folder that holds AppSettings under "App", the
/// section Program binds to IOptions&lt;AppSettings&gt;.
/// </summary>
public class Configuration : API.IConfiguration
{
    private const string FileName = "settings.json";
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };

    private string FilePath { get; }

    public AppSettings AppSettings { get; private set; } = new();

    public Configuration(string directory)
    {
        FilePath = Path.Combine(directory, FileName);
    }

    /// <summary>
    /// Writes default settings when there is no file yet; overwrite writes them over an existing
    /// one.
    /// </summary>
    public void SaveDefault(bool overwrite)
    {
        if (overwrite || !File.Exists(FilePath))
            Write(new AppSettings());
    }

    /// <summary>
    /// Adds the file to the host's configuration.
    /// </summary>
    public void Configure(HostBuilderContext context, IConfigurationBuilder builder)
    {
        builder.AddJsonFile(FilePath, optional: true, reloadOnChange: false);
    }

    /// <summary>
    /// Loads AppSettings from the file.
    /// </summary>
    public void UseAppSettings()
    {
        AppSettings = JsonSerializer.Deserialize<SettingsFile>(File.ReadAllText(FilePath))?.App ?? new AppSettings();
    }

    public void SaveNew(AppSettings appSettings)
    {
        AppSettings = appSettings;
        Write(appSettings);
    }

    private void Write(AppSettings appSettings)
    {
        File.WriteAllText(FilePath, JsonSerializer.Serialize(new SettingsFile(appSettings), JsonOptions));
    }

    private record SettingsFile(AppSettings App);
}
