/*
 * Counterpart to the miner loader for view-artifact types. It instantiates each concrete
 * IViewMinerArtifacts type with a public parameterless constructor, except PresentationMiner, and
 * leaves them unsorted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaviTro.WebBandit.Miners;
using QuaviTro.WebBandit.Models;

namespace QuaviTro.WebBandit.Domain.Context.Miner
{
    class ViewArtifactsLoader
    {

        public IEnumerable<IViewMinerArtifacts> Load(IEnumerable<Assembly> assemblies)
        {
            // The result keeps assembly and type order, and ToArray creates all instances at once.
            return assemblies
                .SelectMany(assembly => assembly.GetTypes())
                .Where(t => !t.IsInterface)
                .Where(t => typeof(IViewMinerArtifacts).IsAssignableFrom(t))
                .Where(t => t.GetInterfaces().Contains(typeof(IViewMinerArtifacts)))
                .Where(t => !t.IsAbstract)
                .Where(t => t.GetConstructor(System.Type.EmptyTypes) != null)
                .Where(t => t != typeof(PresentationMiner))
                .Select(System.Activator.CreateInstance)
                .Cast<IViewMinerArtifacts>()
                .ToArray();
        }

    }

}
