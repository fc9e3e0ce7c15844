/*
 * Clones a level through the level list; the long clone number is cast to int first.
 */
namespace Alsanor.Hex4
{
    using Services;

    public class CloneLevel : NewLevelBase
    {
        [Inject]
        public int levelNum { get; set; }

        [Inject]
        public long levelNumClone { get; set; }

        public override void Execute()
        {
            levelList.Clone(levelNum, (int)levelNumClone);
        }
    }
}
