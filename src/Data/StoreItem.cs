/*
 * One hero as the character store lists it: its Name (the hero Id), whether it is still Locked,
 * its Price in coins, and the image Sources for its unlocked and hidden looks.
 */
namespace Data
{
    public class StoreItem
    {
        public string Name { get; set; }

        public bool Locked { get; set; }

        public int Price { get; set; }

        public string UnlockedStateImage { get; set; }

        public string HiddenStateImage { get; set; }
    }
}
