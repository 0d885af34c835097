/*
 * Discovers miner plugins by reflection. It instantiates every concrete, non-interface IMiner type
 * that has a public parameterless constructor and is neither a view-artifact type nor
 * PresentationMiner. The results are ordered by Settings.Order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaviTro.WebBandit.Models;
using QuaviTro.WebBandit.Miners;

namespace QuaviTro.WebBandit.Domain.Context.Miner
{
    class MinerLoader
    {

        public IEnumerable<IMiner> Load(IEnumerable<Assembly> assemblies)
        {
            // ToArray creates every instance immediately, so a throwing constructor or a type that
            // fails to load in GetTypes aborts the whole load.
            return assemblies
                .SelectMany(assembly => assembly.GetTypes())
                .Where(t => !t.IsInterface)
                .Where(t => typeof(IMiner).IsAssignableFrom(t) && !typeof(IViewMinerArtifacts).IsAssignableFrom(t))
                .Where(t => t.GetInterfaces().Contains(typeof(IMiner)) && !typeof(IViewMinerArtifacts).IsAssignableFrom(t))
                .Where(t => !t.IsAbstract)
                .Where(t => t.GetConstructor(System.Type.EmptyTypes) != null)
                .Where(t => t != typeof(PresentationMiner))
                .Select(System.Activator.CreateInstance)
                .Cast<IMiner>()
                .OrderBy(m => m.Settings.Order)
                .ToArray();
        }


    }
}
