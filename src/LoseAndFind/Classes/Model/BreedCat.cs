/*
 * Lookup row that pairs a cat breed id with its title.
 */
namespace LoseAndFind.Classes.Model
{
    public class BreedCat
    {
        public int id { get; set; }
        public string title { get; set; }
    }
}
