/*
 * Holds a single tag name and carries no table mapping attributes.
 */
namespace KBVault.DAL.Entities
{
    public class Tag
    {
        public string Name { get; set; }
    }
}
