using Microsoft.Extensions.DependencyInjection;
using NucCounter.API;
using NucSerial.API;
using NucUtils;

namespace NucCounter;

/// <summary>
/// The counting sessions of one measurement tab (one DI scope).
/// </summary>
public class NucCounterService : ICounterService
{
    private IServiceProvider Provider { get; }
    private ISerialDevice Serial { get; }

    public ObservableDictionary<Guid, ICounterPage> Counters { get; } = new();

    public event EventHandler<Guid>? CounterChanged;

    public bool CanCreate => Serial.IsOpen;

    public NucCounterService(IServiceProvider provider, ISerialDevice serial)
    {
        Provider = provider;
        Serial = serial;
    }

    public Guid Create()
    {
        var page = Provider.GetRequiredService<CounterPage>();
        page.Changed += (_, _) => CounterChanged?.Invoke(this, page.Id);
        Counters.Add(page.Id, page);
        return page.Id;
    }
}
