/*
 * Pairs a client id with an ad id, one link per row.
 */
namespace LoseAndFind.Classes.Model
{
    public class AdInLikes
    {
        public int id { get; set; }
        public int idClient { get; set; }
        public int idAd { get; set; }
    }
}
