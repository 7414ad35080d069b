/*
 * Exposes counter pages keyed by Guid in an observable dictionary, an event carrying a changed
 * counter's Guid, and a CanCreate flag beside Create.
 */
using System;
using NucUtils;

namespace NucCounter.API;

public interface ICounterService
{
    public ObservableDictionary<Guid, ICounterPage> Counters { get; }

    public event EventHandler<Guid> CounterChanged;

    public bool CanCreate { get; }

    public Guid Create();
}
