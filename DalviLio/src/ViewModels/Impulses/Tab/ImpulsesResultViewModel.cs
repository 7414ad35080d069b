/*
 * Builds the result text of a two-session measurement: the absolute difference between the session
 * counts of two ImpulsesViewModels. Each count is read from the counter service using that
 * session's SelectedGuid. RaiseUpdate tells bindings to read Result again.
 */
using System;
using System.Reactive;
using ReactiveUI;
using NucCounter.API;
using DalviLio.Assets;
using DalviLio.Models;
using NucUtils;
using DalviLio.ViewModels.Base;

namespace DalviLio.ViewModels.Impulses.Tab;

public class ImpulsesResultViewModel : ViewModelBase, IDisposable
{
    private ICounterService? _counterService;
    private ImpulsesViewModel[]? _impulsesViewModels;

    public ImpulsesResultViewModel(ICounterService counterService, ImpulsesViewModel[] viewModels)
    {
        _counterService = counterService;
        _impulsesViewModels = viewModels;
    }

    public string Result
    {
        get
        {
            // The text is "--" until both sessions are Stopped. For example, if the first session
            // is Stopped and the second is Active, the result is "--".
            foreach (ImpulsesViewModel impulses in _impulsesViewModels!)
            {
                if (impulses.State is MeasurementState.New or MeasurementState.Active)
                {
                    return "--";
                }
            }

            ICounterPage firstCounterPage = _counterService!.Counters[_impulsesViewModels[0].SelectedGuid];
            ICounterPage secondCounterPage = _counterService.Counters[_impulsesViewModels[1].SelectedGuid];

            // For example, counts of 95 and 120 give 25 before formatting. The order of the two
            // sessions does not change the result.
            return Math.Abs(firstCounterPage.SessionCount - secondCounterPage.SessionCount).ToStringDefault(2);
        }
    }

    public void RaiseUpdate()
    {
        this.RaisePropertyChanged(nameof(Result));
    }

    public void Dispose()
    {
        _impulsesViewModels = null;
    }
}
