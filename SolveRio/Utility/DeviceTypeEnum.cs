/*
 * Enumerates two device platforms, Android and iOS, with the values 0 and 1.
 */
namespace SolveRio.Utility
{
    public enum DeviceTypeEnum
    {
        Android,
        iOS
    }
}
