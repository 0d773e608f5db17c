/*
 * The game's currencies: Soft is the coin wallet that levels, heroes and revives are bought with
 * and coin packs are deposited into, Wood is earned by cutting trees.
 */
namespace Data
{
    public enum CurrencyType
    {
        Soft,
        Wood
    }
}
