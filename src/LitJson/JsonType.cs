/*
 * Enumerates JSON value kinds, with None and separate Int, Long and Double numbers.
 */
namespace LitJson
{
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
