using CalneVo.API;
using Microsoft.Extensions.Logging;
using NucConfiguration.API;
using NucCounter.API;
using NucSerial.API;
using NucUtils;

namespace NucCounter;

/// <summary>
/// One counting session: counts the device's impulses in ten-second intervals from its start until
/// Dispose, or until a stop condition of the settings ends it.
/// </summary>
public sealed class CounterPage : ICounterPage
{
    private static readonly TimeSpan Interval = TimeSpan.FromSeconds(10);
    private static readonly TimeSpan TwoMinutes = TimeSpan.FromMinutes(2);
    private const int IntervalsInTwoMinutes = 12;

    private readonly object _lock = new();
    /// <summary>
    /// Impulses of each ten-second interval since the start; the last one may still be open.
    /// </summary>
    private readonly List<double> _intervals = [];
    private readonly DateTimeOffset _start;
    private DateTimeOffset? _stop;

    private ILogger<CounterPage> Logger { get; }
    private ISerialDevice Serial { get; }
    private IConfiguration Configuration { get; }
    private TimeProvider Time { get; }
    private CancellationTokenSource TokenSource { get; } = new();

    /// <summary>
    /// Raised when an impulse is counted, every second while the session runs, and when it stops.
    /// </summary>
    public event EventHandler? Changed;

    public Guid Id { get; } = Guid.NewGuid();
    public bool Disposed { get; private set; }
    public DateTime SessionStartTime => _start.LocalDateTime;
    public TimeSpan ElapsedTime => (_stop ?? Time.GetUtcNow()) - _start;
    public string FormattedElapsedTime => ElapsedTime.ToStringDefault();

    /// <summary>
    /// The relative error of the total count N at two standard deviations, in percent; 0 while N is 0.
    /// </summary>
    public double SessionAccuracy => Total > 0 ? 200 / Math.Sqrt(Total) : 0;

    /// <summary>
    /// The session's impulses brought to two minutes.
    /// </summary>
    public double SessionCount => ElapsedTime > TimeSpan.Zero ? Total * TwoMinutes.TotalSeconds / ElapsedTime.TotalSeconds : 0;

    /// <summary>
    /// Impulses of each completed two-minute interval, newest first.
    /// </summary>
    public IList<double> LastTwoMinutesCounts => CompletedIntervals()
        .Chunk(IntervalsInTwoMinutes)
        .Where(chunk => chunk.Length == IntervalsInTwoMinutes)
        .Select(chunk => chunk.Sum())
        .Reverse()
        .ToList();

    /// <summary>
    /// Impulses of each of the last twelve completed ten-second intervals, oldest first.
    /// </summary>
    public IList<double> TenSecondsCount => CompletedIntervals().TakeLast(IntervalsInTwoMinutes).ToList();

    private double Total
    {
        get
        {
            lock (_lock)
                return _intervals.Sum();
        }
    }

    public CounterPage(
        ILogger<CounterPage> logger,
        ISerialDevice serial,
        IConfiguration configuration,
        IScheduler scheduler,
        CounterTypeHolder typeHolder,
        TimeProvider time)
    {
        Logger = logger;
        Serial = serial;
        Configuration = configuration;
        Time = time;
        _start = time.GetUtcNow();

        serial.ImpulsesUpdate += OnImpulsesUpdate;
        scheduler.Every(TimeSpan.FromSeconds(1), Tick, TokenSource.Token);
        Logger.LogInformation("Session {} of {} started", Id, typeHolder.Type);
    }

    private List<double> CompletedIntervals()
    {
        var completed = (int)(ElapsedTime / Interval);
        lock (_lock)
            return Enumerable.Range(0, completed).Select(i => i < _intervals.Count ? _intervals[i] : 0).ToList();
    }

    private void OnImpulsesUpdate(object? sender, ushort impulses)
    {
        lock (_lock)
        {
            if (Disposed)
                return;

            var index = (int)(ElapsedTime / Interval);
            while (_intervals.Count <= index)
                _intervals.Add(0);
            _intervals[index] += impulses;
        }

        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Once a second: ends the session when a stop condition of the settings is met.
    /// </summary>
    private void Tick()
    {
        var settings = Configuration.AppSettings;
        if (settings.UseStopTime && ElapsedTime >= settings.StopTime ||
            settings.UseStopAccuracy && Total > 0 && SessionAccuracy <= settings.StopAccuracy)
        {
            Dispose();
            return;
        }

        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Stops the session: the elapsed time stays where it is and nothing more is counted.
    /// </summary>
    public void Dispose()
    {
        lock (_lock)
        {
            if (Disposed)
                return;
            _stop = Time.GetUtcNow();
            Disposed = true;
        }

        Serial.ImpulsesUpdate -= OnImpulsesUpdate;
        TokenSource.Cancel();
        Logger.LogInformation("Session {} stopped after {}", Id, FormattedElapsedTime);
        Changed?.Invoke(this, EventArgs.Empty);
    }
}
