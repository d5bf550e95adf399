/*
 * Writes debug output under a tag, either as text or as an exception.
 */
using System;

namespace SolveRio.Helper.HelperInterface
{
    public interface IAppLogger
    {
        void DebugLog(string tag, String message);
        void DebugLog(string tag, Exception ex);
    }
}
