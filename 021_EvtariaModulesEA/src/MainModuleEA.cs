/*
 * Abstract EA main module whose parameterless constructor passes true for bStoredQueue to
 * MainModule.
 */
using Evtaria.Common.Timer;

namespace Evtaria.Modules.EA;

#pragma warning disable CS1591

public abstract class MainModuleEA : MainModule
{
    protected MainModuleEA()
        : base(true)
    {
    }

    protected MainModuleEA(bool bStoredQueue)
        : base(bStoredQueue)
    {
    }
}
