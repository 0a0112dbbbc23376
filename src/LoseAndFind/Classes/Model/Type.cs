/*
 * Lookup row that pairs a pet type id with its title.
 */
namespace LoseAndFind.Classes.Model
{
    public class Type
    {
        public int id { get; set; }
        public string title { get; set; }
    }
}
