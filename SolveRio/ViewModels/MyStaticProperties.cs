/*
 * Holds two mutable static link strings that stay null until some code assigns them.
 */
using SolveRio.Models;
using SolveRio.Helper;
using SolveRio.Utility;

namespace SolveRio.ViewModels
{
	public static class MyStaticProperties
	{
		public static string BancorLink;
		public static string CoinMarketCapLink;
	}
}
