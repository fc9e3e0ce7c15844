/*
 * Base for commands that add levels. It supplies the injected level list and a new level id: a
 * 32-character hex GUID, regenerated until no existing level has it.
 */
namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using strange.extensions.command.impl;
    using Services;

    public class NewLevelBase : Command
    {
        [Inject]
        public ILevelList levelList { get; set; }

        protected string CreateNewLevelId()
        {
            var levelIds = new List<string>();

            for (int i = 0, imax = levelList.levels.Count; i < imax; i++)
            {
                ILevel l = levelList.levels[i];
                levelIds.Add(l.id);
            }

            string unique = string.Empty;
            do
            {
                unique = System.Guid.NewGuid().ToString("N");
            } while (levelIds.Contains(unique));

            return unique;
        }
    }
}
