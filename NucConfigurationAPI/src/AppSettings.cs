/*
 * Settings with their defaults, each numeric one bounded by a Range attribute, which only
 * constrains values when DataAnnotations validation is run on the object.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace NucConfiguration.API;

public class AppSettings
{
    /// <summary>
    /// Init-only, so unlike the other settings it can't change after the object is built.
    /// </summary>
    public bool Beep { get; init; }
    public bool UseStopAccuracy { get; set; }
    public bool UseStopTime { get; set; }

    [Range(96, 144)]
    public int SensitivityFactor { get; set; } = 120;
    /// <summary>
    /// The bounds are compared as doubles, so fractional sizes such as 7.25 are in range.
    /// </summary>
    [Range(7, 8)]
    public double WindowSize { get; set; } = 7.5;
    [Range(1, 200)]
    public int StopAccuracy { get; set; } = 100;
    /// <summary>
    /// From 1 to 200 minutes, the unit of the settings slider.
    /// </summary>
    [Range(typeof(TimeSpan), "00:01:00", "03:20:00")]
    public TimeSpan StopTime { get; set; } = TimeSpan.FromMinutes(30);
    [Range(1, 100)]
    public int BetaDetectionPercentage { get; set; } = 45;
    [Range(1, 100)]
    public int AlphaDetectionPercentage { get; set; } = 20;

}
