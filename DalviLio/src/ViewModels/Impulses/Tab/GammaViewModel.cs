/*
 * A single-session measurement tab that wraps one ImpulsesViewModel. The session's Updated event
 * is passed to RaiseUpdate, which refreshes Title and IsEnableCloseButton, so the close button is
 * off while the session is measuring. Close detaches the tab from its view and removes it from
 * MeasurementsViewModel.Items. Dispose releases the session, the close command and the scope, but
 * only when the session is New or Stopped.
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

public sealed class GammaViewModel : BaseMeasurementViewModel, IDisposable
{
    /// <summary>
    /// ILogger
    /// </summary>
    private ILogger<GammaViewModel> Logger { get; }

    public LoggerListViewModel LoggerListViewModel { get; }
    public PlotViewModel PlotViewModel { get; }
    public ImpulsesViewModel ImpulsesViewModel { get; }

    public override ICommand CloseButtonCommand => _closeButtonCommand;
    private readonly ReactiveCommand<Unit, Unit> _closeButtonCommand;

    /// <summary>
    /// Closing is blocked only in the Active state. New and Stopped both allow it.
    /// </summary>
    public override bool IsEnableCloseButton => ImpulsesViewModel.State != MeasurementState.Active;

    /// <summary>
    /// If the scope is not yet found in Items, "(№)" takes the place of the number.
    /// </summary>
    public override string Title => Resource.MeasurementTab_TabTitle.Format(Index == -1 ? "(№)" : Index);

    #region Инициализация/Деструкция/Получение доступа

    public GammaViewModel(
        ILogger<GammaViewModel> logger,
        PlotViewModel plotViewModel,
        ImpulsesViewModel impulsesViewModel,
        LoggerListViewModel loggerListViewModel,
        MeasurementsViewModel measurementsViewModel)
        : base(measurementsViewModel)
    {
        logger.LogTrace("GammaViewModel view init");

        Logger = logger;
        PlotViewModel = plotViewModel;
        ImpulsesViewModel = impulsesViewModel;
        LoggerListViewModel = loggerListViewModel;

        // The handler is a named method, not a lambda, so it has the EventHandler signature and
        // passes the call on to the override.
        impulsesViewModel.Updated += RaiseUpdate;

        _closeButtonCommand = ReactiveCommand.Create(Close);
    }

    /// <summary>
    /// Changes the event's (sender, EventArgs) signature into the parameterless override.
    /// </summary>
    private void RaiseUpdate(object? sender, EventArgs e)
    {
        RaiseUpdate();
    }

    ~GammaViewModel()
    {
        Logger.LogTrace("Deconstructing {}", GetType().Name);
    }

    internal override void RaiseUpdate()
    {
        this.RaisePropertyChanged(nameof(Title));
        this.RaisePropertyChanged(nameof(IsEnableCloseButton));
    }

    public void Close()
    {
        // DataContext is cleared only if the view is still bound to a GammaViewModel.
        if (Tab.DataContext is GammaViewModel)
        {
            Tab.DataContext = null;
        }
        _tab = null;

        // The entry is removed by Id before _scope is set to null. After this, Dispose finds no
        // scope to dispose.
        MeasurementsViewModel.Items.Remove(Id);
        _scope = null;

        Logger.LogInformation("Closed tab {}", GetType().Name);
    }

    public void Dispose()
    {
        // If the session is Active, the call does nothing, so an ongoing measurement is not
        // released.
        if (ImpulsesViewModel.State is MeasurementState.New or MeasurementState.Stopped)
        {
            Logger.LogDebug("Dispose {}", GetType().Name);

            ImpulsesViewModel.Dispose();
            _closeButtonCommand.Dispose();

            // _scope is null here if Close has already run.
            _scope?.Dispose();

            if (_tab is null)
            {
                return;
            }
            _tab.DataContext = null;
        }
    }

    #endregion
}
