
/*
 * Holds one readable, writable flag marking the game as loaded.
 */
namespace Alsanor.Hex4
{
    public interface IGame
    {
        bool loaded { get; set;}
    }
}
