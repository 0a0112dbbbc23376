/*
 * Lookup row that pairs a lose-or-find id with its title.
 */
namespace LoseAndFind.Classes.Model
{
    public class LoseOrFind
    {
        public int id { get; set; }
        public string title { get; set; }
    }
}
