/*
 * Lookup row that pairs a dog breed id with its title.
 */
namespace LoseAndFind.Classes.Model
{
    public class BreedDog
    {
        public int id { get; set; }
        public string title { get; set; }
    }
}
