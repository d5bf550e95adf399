/*
 * Carries navigation arguments as name–object pairs, either one Parameter tuple or a Parameters
 * list of them.
 */
using System;
using System.Collections.Generic;
using SolveRio.Helper.HelperInterface;

namespace SolveRio.Helper
{
    public class NavigationParameter : INavigationParameter
    {
        public Tuple<string, object> Parameter { get; set; }

        public List<Tuple<string, object>> Parameters { get; set; }
    }
}
