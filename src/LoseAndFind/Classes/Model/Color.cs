/*
 * Lookup row that pairs a color id with its display title.
 */
namespace LoseAndFind.Classes.Model
{
    public class Color
    {
        public int id { get; set; }
        public string title { get; set; }
    }
}
