/*
 * A measurement tab that pairs two ImpulsesViewModel sessions and shows the absolute difference of
 * their counts through ImpulsesResultViewModel. A CounterChanged event from the service, or an
 * Updated event from either session, runs RaiseUpdate. RaiseUpdate refreshes Title,
 * IsEnableCloseButton and the result text. Close detaches the tab from its view and removes its
 * entry from MeasurementsViewModel.Items. Dispose releases the sessions, the close command and the
 * scope, but only when neither session is Active.
 */
using System;
using System.Reactive;
using System.Windows.Input;
using Avalonia.Controls;
using DynamicData;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NucCounter.API;
using DalviLio.Assets;
using DalviLio.Models;
using DalviLio.ViewModels.Base;
using DalviLio.ViewModels.Impulses.Logger;
using NucUtils;
using ReactiveUI;

namespace DalviLio.ViewModels.Impulses.Tab;

public sealed partial class AlphaBetaViewModel : BaseMeasurementViewModel, IDisposable
{
    /// <summary>
    /// ILogger
    /// </summary>
    private ILogger<AlphaBetaViewModel> Logger { get; }

    private ICounterService CounterService { get; }

    public LoggerListViewModel LoggerListViewModel { get; }
    public PlotViewModel PlotViewModel { get; }
    public ImpulsesResultViewModel ImpulsesResultViewModel { get; }
    public ImpulsesViewModel[] ImpulsesViewModel { get; }

    /// <summary>
    /// Elements 0 and 1 are the first and second sessions passed to the constructor. The tab can be
    /// closed only while neither of them is measuring.
    /// </summary>
    public override bool IsEnableCloseButton =>
        ImpulsesViewModel[0].State != MeasurementState.Active &&
        ImpulsesViewModel[1].State != MeasurementState.Active;

    public override ICommand CloseButtonCommand => _closeButtonCommand;
    private readonly ReactiveCommand<Unit, Unit> _closeButtonCommand;

    /// <summary>
    /// An Index of -1 means this tab's scope was not found in Items, so the placeholder "(№)" is
    /// used as the format argument in place of a number.
    /// </summary>
    public override string Title => Resource.MeasurementTab_TabTitle.Format(Index == -1 ? "(№)" : Index);

    #region Инициализация/Деструкция/Получение доступа

    public AlphaBetaViewModel(
        ILogger<AlphaBetaViewModel> logger,
        ICounterService counterService,
        PlotViewModel plotViewModel,
        ImpulsesViewModel firstImpulsesViewModel,
        ImpulsesViewModel secondImpulsesViewModel,
        LoggerListViewModel loggerListViewModel,
        MeasurementsViewModel measurementsViewModel)
        : base(measurementsViewModel)
    {
        logger.LogTrace("Counter view init");

        Logger = logger;
        CounterService = counterService;
        PlotViewModel = plotViewModel;
        // The array must be built before ImpulsesResultViewModel is created, because that model
        // receives it and reads elements 0 and 1.
        ImpulsesViewModel = new ImpulsesViewModel[] { firstImpulsesViewModel, secondImpulsesViewModel };
        ImpulsesResultViewModel = new ImpulsesResultViewModel(counterService, ImpulsesViewModel);
        LoggerListViewModel = loggerListViewModel;

        // This handler is removed again only in Dispose.
        CounterService.CounterChanged += OnCounterChanged;

        _closeButtonCommand = ReactiveCommand.Create(Close);

        foreach (ImpulsesViewModel impulses in ImpulsesViewModel)
        {
            // Passes on each session's Updated event, so the title and the close button follow
            // state changes in either session.
            impulses.Updated += (_, _) => RaiseUpdate();
        }
    }

    ~AlphaBetaViewModel()
    {
        // The finalizer only writes a trace message. It releases nothing.
        Logger.LogTrace("Deconstructing {}", GetType().Name);
    }

    /// <summary>
    /// Событие при обновлении счетчика
    /// </summary>
    private void OnCounterChanged(object? sender, Guid e)
    {
        RaiseUpdate();
    }

    internal override void RaiseUpdate()
    {
        this.RaisePropertyChanged(nameof(Title));
        this.RaisePropertyChanged(nameof(IsEnableCloseButton));

        ImpulsesResultViewModel.RaiseUpdate();
    }

    public void Close()
    {

        // DataContext is cleared only while it still holds an AlphaBetaViewModel, so a view that
        // has been rebound to another context keeps it.
        if (Tab.DataContext is AlphaBetaViewModel)
        {
            Tab.DataContext = null;
        }
        _tab = null;

        // _scope is set to null after this line, so a later Dispose call skips _scope?.Dispose().
        MeasurementsViewModel.Items.Remove(Id);
        _scope = null;

        Logger.LogInformation("Closed tab {}", GetType().Name);
    }

    public void Dispose()
    {
        // While either session is Active, the whole method does nothing: the subscription, the
        // sessions and the scope all stay in place.
        if (ImpulsesViewModel[0].State is MeasurementState.New or MeasurementState.Stopped &&
        ImpulsesViewModel[1].State is MeasurementState.New or MeasurementState.Stopped)
        {
            CounterService.CounterChanged -= OnCounterChanged;

            foreach (var disposable in new IDisposable[] { ImpulsesViewModel[0], ImpulsesViewModel[1], _closeButtonCommand})
            { 
                disposable.Dispose();
            }

            MeasurementsViewModel.Items.Remove(Id);

            _scope?.Dispose();

            // With no tab, there is no DataContext to clear.
            if (_tab is null)
            {
                return;
            }
            _tab.DataContext = null;
        }
    }

    #endregion
}
