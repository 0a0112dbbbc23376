/*
 * Holds one pet record whose id columns point at lookup rows, with matching objects that carry
 * their titles. idBreed and idMale serve both the dog and the cat tables, and
 * PetManager.GetPetById fills only the pair that fits idType.
 */
namespace LoseAndFind.Classes.Model
{
    public class Pet
    {
        public int id { get; set; }
        public int idBreed { get; set; }
        public int idType { get; set; }
        public int idColor { get; set; }
        public int idMale { get; set; }
        public bool isChipping { get; set; }
        public bool isCollar { get; set; }
        public bool isCastrated { get; set; }
        public int idLoseOrFind { get; set; }
        public LoseOrFind loseOrFind { get; set; }
        public Type type { get; set; }
        public Color color { get; set; }
        public BreedDog breedDog { get; set; }
        public BreedCat breedCat { get; set; }
        public MaleDog maleDog { get; set; }
        public MaleCat maleCat { get; set; }
    }
}
