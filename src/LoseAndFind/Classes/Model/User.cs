/*
 * Holds a login, its password and a role id, linked to one client profile.
 */
namespace LoseAndFind.Classes.Model
{
    public class User
    {
        public int id { get; set; }
        public string login { get; set; }
        public string password { get; set; }
        public int idRole { get; set; }
        public Client client { get; set; }
    }
}
