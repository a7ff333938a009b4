/*
 * Names the two storage formats, JSON and XML.
 */
namespace DrataZo.IO
{
    public enum StorageType
    {
        JSON,
        XML
    }
}
