/*
 * Lists three phase states; by declaration order Future is 0, Previous is 1 and Current is 2.
 */
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions
{
    public enum PhaseState
    {
        Future,
        Previous,
        Current
    }
}
