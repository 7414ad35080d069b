/*
 * Names three states a measurement can hold: New, Active, Stopped.
 */
namespace DalviLio.ViewModels.Impulses.Tab;

public enum MeasurementState
{
    /// <summary>
    /// Being zero, New is the default for unset values.
    /// </summary>
    New,
    Active,
    Stopped
}
