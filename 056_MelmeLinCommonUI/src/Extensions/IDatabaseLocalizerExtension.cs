/*
 * Exposes a ResourceManager that an extension provides for localized resources.
 */
using System.Resources;

namespace MelmeLin.Common.UI.Extensions
{
    public interface IDatabaseLocalizerExtension
    {
        ResourceManager ResourceManager { get; }
    }
}
