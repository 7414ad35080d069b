using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using NucConfiguration;
using NucConfiguration.API;
using Xunit;

namespace NucTests;

public sealed class ConfigurationTests : IDisposable
{
    private readonly string _directory = Directory.CreateTempSubdirectory().FullName;

    private static readonly AppSettings Changed = new()
    {
        Beep = true,
        UseStopAccuracy = true,
        UseStopTime = true,
        SensitivityFactor = 100,
        WindowSize = 7.2,
        StopAccuracy = 5,
        StopTime = TimeSpan.FromMinutes(12),
        BetaDetectionPercentage = 60,
        AlphaDetectionPercentage = 33,
    };

    public void Dispose() => Directory.Delete(_directory, true);

    private static void AssertSettings(AppSettings expected, AppSettings actual) =>
        Assert.Equal(JsonSerializer.Serialize(expected), JsonSerializer.Serialize(actual));

    [Fact]
    public void SavedSettingsAreWhatTheNextStartLoadsAndBinds()
    {
        new Configuration(_directory).SaveNew(Changed);

        var loaded = new Configuration(_directory);
        loaded.UseAppSettings();
        AssertSettings(Changed, loaded.AppSettings);

        using var host = Host.CreateDefaultBuilder()
            .ConfigureServices(Nuc.Program.Configure)
            .ConfigureAppConfiguration(loaded.Configure)
            .Build();
        AssertSettings(Changed, host.Services.GetRequiredService<IOptions<AppSettings>>().Value);
    }

    [Fact]
    public void SaveDefaultOverwritesOnlyWhenAsked()
    {
        var configuration = new Configuration(_directory);
        configuration.SaveDefault(false);
        configuration.UseAppSettings();
        AssertSettings(new AppSettings(), configuration.AppSettings);

        configuration.SaveNew(Changed);
        configuration.SaveDefault(false);
        configuration.UseAppSettings();
        AssertSettings(Changed, configuration.AppSettings);

        configuration.SaveDefault(true);
        configuration.UseAppSettings();
        AssertSettings(new AppSettings(), configuration.AppSettings);
    }

    [Fact]
    public void SettingsAreCheckedAgainstTheirRanges()
    {
        static bool Valid(AppSettings settings) =>
            Validator.TryValidateObject(settings, new ValidationContext(settings), null, validateAllProperties: true);

        Assert.True(Valid(new AppSettings()));
        Assert.True(Valid(Changed));
        Assert.False(Valid(new AppSettings { StopTime = TimeSpan.FromSeconds(30) }));
    }
}
