/*
 * Exposes level editor state: enabled and active flags, the brush category and brush chosen by
 * index, and the level number being edited. It also returns the key codes for the categories.
 * brushCategory and currentBrush are read-only, so selection changes go through categoryIndex and
 * brushIndex.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface ILevelEditor
	{
		bool isEnabled { get; set; }
		bool isActive { get; set; }
		int categoryIndex { get; set; }
		IList<BrushCategory> brushCategories { get; }
		BrushCategory brushCategory { get; }
		int brushIndex { get; set; }
		BrushData currentBrush { get; }
		int selectedLevelNum { get; set; }

		IList<KeyCode> GetCategoryKeys();
	}
}
