/*
 * Lookup row that pairs a dog sex id with its title.
 */
namespace LoseAndFind.Classes.Model
{
    public class MaleDog
    {
        public int id { get; set; }
        public string title { get; set; }
    }
}
