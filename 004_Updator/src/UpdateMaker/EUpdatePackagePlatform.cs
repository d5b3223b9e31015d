/*
 * Enumerates target platforms a package can be marked with, including any.
 */
namespace UpdateMaker
{
    public enum EUpdatePackagePlatform
    {
        windows,
        android,
        ios,
        web,
        any
    }
}
