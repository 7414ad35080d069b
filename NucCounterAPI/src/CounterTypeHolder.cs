/*
 * Holds one settable CounterType in a reference type, defaulting to Gamma.
 */
namespace NucCounter.API;

public class CounterTypeHolder
{
    public CounterType Type { get; set; }
}
