/*
 * Holds one ad with its title, address parts, publication date, description, image and status id,
 * plus the linked pet and client. The idClient key is kept alongside the client object itself.
 */
using System;

namespace LoseAndFind.Classes.Model
{
    public class Ad
    {
        public int id { get; set; }
        public int idClient { get; set; }
        public string title { get; set; }
        public string town { get; set; }
        public string image { get; set; }
        public string metro { get; set; }
        public string region { get; set; }
        public string street { get; set; }
        public string house { get; set; }
        public DateTime dataPublication { get; set; }
        public string description { get; set; }
        public int idStatus { get; set; }
        public Pet pet { get; set; }
        public Client client { get; set; }
    }
}
