/*
 * Lookup row that pairs a cat sex id with its title.
 */
namespace LoseAndFind.Classes.Model
{
    public class MaleCat
    {
        public int id { get; set; }
        public string title { get; set; }
    }
}
