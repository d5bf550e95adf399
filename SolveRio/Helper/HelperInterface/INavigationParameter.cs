/*
 * Carries navigation data as one name/value pair or as a list of pairs.
 */
using System;
using System.Collections.Generic;

namespace SolveRio.Helper.HelperInterface
{
    public interface INavigationParameter
    {
        Tuple<string, object> Parameter { get; set; }
        List<Tuple<string, object>> Parameters { get; set; }
    }
}
