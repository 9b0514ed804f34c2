/*
 * Strategy a ServerConfiguration is built with: the environments a build offers and the one it
 * starts on.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Config
{
    public interface IBuildConfiguration
    {
        List<ServiceUrl> AwailableEnvironments();
        ServiceUrl DefaultEnvironment();
    }
}
