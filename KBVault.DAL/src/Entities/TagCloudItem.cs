/*
 * Holds a tag name with its count, with no database mapping.
 */
namespace KBVault.DAL.Entities
{
    public class TagCloudItem
    {
        public int Count { get; set; }
        public string Name { get; set; }
    }
}
