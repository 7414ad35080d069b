/*
 * An abstract base for measurement tabs. It holds the shared MeasurementsViewModel and finds the
 * tab's position in its Items, keeping the result after the first lookup that succeeds. Subclasses
 * implement RaiseUpdate to refresh their bound properties.
 */
using System.Reactive;
using Avalonia.Controls;
using DynamicData;
using NucCounter.API;
using DalviLio.Models;
using DalviLio.ViewModels.Base;
using DalviLio.ViewModels.Impulses.Logger;
using ReactiveUI;

namespace DalviLio.ViewModels.Impulses.Tab;

/// <summary>
/// Базовый класс для вкладки с измерением
/// </summary>
public abstract class BaseMeasurementViewModel : ViewModelTabBase
{
    internal MeasurementsViewModel MeasurementsViewModel { get; }
    internal int Index
    {
        get
        {
            // -1 means "not found yet". A failed IndexOf keeps -1, so the search runs again on the
            // next read. Once a position is found it stays fixed, even if Items changes later.
            if (_firstAccessIndex == -1)
            {
                _firstAccessIndex = MeasurementsViewModel.Items.Values.IndexOf(Scope);
            }

            return _firstAccessIndex;
        }
    }
    private int _firstAccessIndex;

    internal abstract void RaiseUpdate();

    protected BaseMeasurementViewModel(MeasurementsViewModel measurementsViewModel)
    {
        _firstAccessIndex = -1;
        MeasurementsViewModel = measurementsViewModel;
    }
}
