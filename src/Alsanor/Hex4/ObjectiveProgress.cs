/*
 * Holds one objective's collected and target counts plus the icon sprite names for it. The
 * constructors fill the icons from an obstacle type name or from color sprite ids.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class ObjectiveProgress
	{
		public ObjectiveProgress(int collected, int target)
		{
			objectiveIcons = new List<string>();
			this.collected = collected;
			this.target = target;
		}

		public ObjectiveProgress(int collected, int target, ItemTypeId obstacleType)
			:this(collected, target)
		{
			// The icon name is the enum name in lower case.
			objectiveIcons.Add(obstacleType.ToString().ToLower());
		}

		public ObjectiveProgress(int collected, int target, IList<ColorId> colorTypes, IColors colors)
			:this(collected, target)
		{
			foreach(var colorType in colorTypes)
			{
				objectiveIcons.Add(colors.GetSpriteId(colorType));
			}
		}

		public IList<string> objectiveIcons { get; set; }

		public int collected { get; set; }

		public int target { get; set; }

		public string displayText { get; set; }

		public bool isBossObjective 
		{
			get
			{
				// True when any icon name is exactly "boss".
				return objectiveIcons.Contains("boss");
			}
		}	

		public bool isHideLabel{ get; set; }

		/// <summary>
		/// Over-collecting still counts as complete.
		/// </summary>
		public bool isComplete
		{
			get
			{
				return collected >= target;
			}
		}
	}
}
