/*
 * Read-only view of one disposable counter session, exposing its identity, start and elapsed time,
 * accuracy, total count and recent count lists.
 */
using System;
using System.Collections.Generic;

namespace NucCounter.API;

public interface ICounterPage : IDisposable
{
    public Guid Id { get; }

    public bool Disposed { get; }

    public String FormattedElapsedTime { get; }

    public TimeSpan ElapsedTime { get; }

    public DateTime SessionStartTime { get; }

    public double SessionAccuracy { get; }

    public double SessionCount { get; }

    public IList<double> LastTwoMinutesCounts { get; }

    public IList<double> TenSecondsCount { get; }
}
