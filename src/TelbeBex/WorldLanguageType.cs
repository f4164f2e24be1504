/*
 * Enumerates three selectable languages, with Chinese as the default zero value.
 */
namespace TelbeBex
{
    public enum WorldLanguageType
    {
        Chinese,
        English,
        Arabic,
    }
}
