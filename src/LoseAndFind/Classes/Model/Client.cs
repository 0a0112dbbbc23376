/*
 * Holds a client's profile: name, phone, image and registration date. It also carries idTypeUser
 * and the matching typeUser lookup object.
 */
using System;

namespace LoseAndFind.Classes.Model
{
    public class Client
    {
        public int id { get; set; }
        public string name { get; set; }
        public DateTime dateRegistration { get; set; }
        public string numberPhone { get; set; }
        public int idTypeUser { get; set; }
        public string image { get; set; }
        public TypeUser typeUser { get; set; }
    }
}
