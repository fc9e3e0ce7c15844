/*
 * Pairs a boost type and skill with x and y coordinates.
 */
namespace Alsanor.Hex4
{
    public interface IBoostPurchase
    {
        int x { get; set; }
        int y { get; set; }

        ISkill skill { get; set; }
        BoostType type { get; set; }
    }
}
