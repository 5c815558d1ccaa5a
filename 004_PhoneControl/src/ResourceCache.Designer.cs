using System.Resources;
internal class ResourceCache
{
    internal static System.Collections.Hashtable Entries;
}
