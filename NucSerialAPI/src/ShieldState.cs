/*
 * Possible shield conditions: none, beta, gamma, or incorrectly installed.
 */
namespace NucSerial.API;

public enum ShieldState
{
    NotInstalled,
    BetaShieldInstalled,
    GammaShieldInstalled,
    InstalledIncorrectly
}
