/*
 * Exposes the current settings and a way to replace them with a new set.
 */
namespace NucConfiguration.API;


public interface IConfiguration
{
    void SaveNew(AppSettings appSettings);

    AppSettings AppSettings { get; }
}
