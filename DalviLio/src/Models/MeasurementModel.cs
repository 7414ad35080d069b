/*
 * Tracks one counter session on an ICounterService and turns it into a New, Active or Stopped
 * state. State is worked out on each read: no selected page gives New, a selected page whose
 * counter is Disposed gives Stopped, and anything else gives Active. ChangeState moves New to
 * Active by creating a counter and passing its id to the ImpulsesViewModel, and moves Active to
 * Stopped by disposing that counter. Dispose removes the page from the service and clears the
 * service reference, and after that State and ChangeState throw ObjectDisposedException.
 */
using System;
using NucCounter.API;
using DalviLio.ViewModels.Impulses;
using static DalviLio.ViewModels.Impulses.Tab.MeasurementState;

namespace DalviLio.Models;

/// <summary>
/// Модель измерения
/// </summary>
public sealed class MeasurementModel : IDisposable
{
    /// <param name="counterService">Счётчик</param>
    public MeasurementModel(ICounterService counterService)
    {
        CounterService = counterService;
    }

    private ICounterService CounterService { get; set; }
    private ICounterPage CounterPage { get; set; }
    /// <summary>
    /// ID Выбранной сессии
    /// </summary>
    public Guid Selected => CounterPage?.Id ?? Guid.Empty;

    /// <exception cref="ObjectDisposedException"></exception>
    private void ThrowIfDisposed()
    {
        // A null CounterService marks this model as disposed, because Dispose sets it to null.
        if (CounterService is null)
        {
            throw new ObjectDisposedException(GetType().Name);
        }
    }

    /// <summary>
    /// Возвращает состояние измерения
    /// </summary>
    public DalviLio.ViewModels.Impulses.Tab.MeasurementState State
    {
        get
        {
            ThrowIfDisposed();
            if (Selected == Guid.Empty)
            {
                return New;
            }
            // At this point Selected is not Guid.Empty, so the service is asked for the counter of
            // this model's own page.
            if (CounterService.Counters[Selected].Disposed)
            {
                return Stopped;
            }
            return Active;
        }
    }

    public void ChangeState(ImpulsesViewModel impulsesViewModel)
    {
        ThrowIfDisposed();

        // Stopped has no case, so calling this on a finished session does nothing.
        switch(State)
        {
            case New:
                Guid id = CounterService.Create();
                CounterPage = CounterService.Counters[id];
                // Sends the new id on, so code that looks up pages by SelectedGuid sees this
                // session.
                impulsesViewModel.SelectedGuid = Selected;
                break;

            case Active:
                CounterService.Counters[Selected].Dispose();
                break;
        };
    }

    public void Dispose()
    {
        if (CounterService is null)
        {
            return;
        }
        // A second Dispose call returns early at the null check, so the page is removed only once.
        CounterService.Counters.Remove(Selected);
        CounterService = null;

        CounterPage = null;
    }
}
