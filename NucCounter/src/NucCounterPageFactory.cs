using Microsoft.Extensions.DependencyInjection;

namespace NucCounter;

public static class NucCounterPageFactory
{
    /// <summary>
    /// Builds a session from the device, the settings, the scheduler, the clock and the scope's
    /// CounterTypeHolder.
    /// </summary>
    public static CounterPage CounterPageFactory(IServiceProvider provider) =>
        ActivatorUtilities.CreateInstance<CounterPage>(provider);
}
