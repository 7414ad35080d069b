/*
 * Three counter kinds; with no explicit values, Gamma is 0, Beta 1, Alpha 2.
 */
namespace NucCounter.API;

public enum CounterType
{
    Gamma,
    Beta,
    Alpha
}
