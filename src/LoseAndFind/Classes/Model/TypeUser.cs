/*
 * Lookup row that pairs a user type id with its title.
 */
namespace LoseAndFind.Classes.Model
{
    public class TypeUser
    {
        public int id { get; set; }
        public string title { get; set; }
    }
}
