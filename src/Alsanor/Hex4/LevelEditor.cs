/*
 * Holds the level editor's runtime state and the fixed palette of brushes it paints with. The
 * palette is an ordered list of BrushCategory values. Each one has a name, a shortcut key, an icon
 * sprite, a startIndex and an array of BrushData entries. Each entry sets a layer, a type code,
 * sprites and optional hitpoints, color and options characters. categoryIndex picks a category and
 * brushIndex picks an entry inside it. brushCategory and currentBrush resolve those two numbers on
 * every read without range checks, so whoever sets them must keep them in range. GetCategoryKeys
 * lists the shortcut keys in palette order for the HUD.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// State lives on the instance. categoryIndex and brushIndex start at the int default 0, so a
    /// fresh editor starts on the first entry of blocker/window, which is randomColor.
    /// </summary>
    public class LevelEditor : ILevelEditor
    {
        /// <summary>
        /// These flags are only stored here. In the shown code only isActive is ever written: the
        /// HUD mediator's Play sets it to false before opening the map screens.
        /// </summary>
        public bool isAvailable { get; set; }
        public bool isEnabled { get; set; }
        public bool isActive { get; set; }

        /// <summary>
        /// Not validated on set. The HUD mediator clamps it to 0..brushCategories.Count - 1, which
        /// is 0..25 for the 26 categories below.
        /// </summary>
        public int categoryIndex { get; set; }
        /// <summary>
        /// Looked up on each read, so it follows categoryIndex at once. An index outside 0..25
        /// makes the List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public BrushCategory brushCategory { get { return _brushCategories[categoryIndex]; } }

        /// <summary>
        /// Returns the backing list itself rather than a copy, so its Count is the live bound the
        /// mediator clamps against.
        /// </summary>
        public IList<BrushCategory> brushCategories { get { return _brushCategories; } }
        /// <summary>
        /// An index into brushCategory.types, stored separately from categoryIndex. Changing the
        /// category does not adjust it. For example, brushIndex 16 is valid in portals (17 entries)
        /// but past the end of magnets (2 entries). That is why the mediator resets it to the new
        /// category's startIndex whenever it changes category.
        /// </summary>
        public int brushIndex { get; set; }

        public LevelEditor()
        {
            // Starts at -1 rather than the int default of 0. Nothing else in this class reads or
            // writes it.
            selectedLevelNum = -1;
        }

        public int selectedLevelNum { get; set; }

        /// <summary>
        /// An Items-layer entry with type "*", the same type code as the gems in the gems category,
        /// but with color '?' instead of a digit from '0' to '5'. It is index 0 of ten categories:
        /// blocker/window, supergems, layered, dirt, droppings, cream, climber, wheel, cannongem
        /// and question. It is index 1 of gems. Its hitpoints are left unset.
        /// </summary>
        private static readonly BrushData randomColor = new BrushData() {
            layerId = LayerId.Items, 
            typeId = "*", 
            spriteId = "random_color",
            color = '?'
        };

        /// <summary>
        /// A Fields-layer entry with type "O" and sprite "hex_0", built from "hex_" + 0. It is
        /// index 0 of eleven categories. Background, creators and enter_exit set startIndex 1, so
        /// they open past it. The eight pipe categories set startIndex 0, so they open on it.
        /// </summary>
        private static readonly BrushData normalField = new BrushData() {
            layerId = LayerId.Fields, 
            typeId = "O", 
            spriteId = "hex_" + 0,
            hitpoints = '-'
        };

        /// <summary>
        /// The Covers-layer counterpart of normalField, with type "-" and sprite "hex_0". It is
        /// index 0 of caged, magnets and Bricks. Portals starts with a separately built entry that
        /// holds the same four values.
        /// </summary>
        private static readonly BrushData normalCover = new BrushData() {
            layerId = LayerId.Covers, 
            typeId = "-", 
            spriteId = "hex_" + 0,
            hitpoints = '-'
        };


        /// <summary>
        /// Order matters. A category's position here is its categoryIndex and its position in
        /// GetCategoryKeys. An entry's position inside types is its brushIndex. Inserting or
        /// reordering shifts every later index. startIndex is the brushIndex the mediator moves to
        /// when it enters a category. Ten categories use startIndex 1, so entering them lands on
        /// the entry after index 0. Gems, climber, wheel, Bricks, cannongem, question and the eight
        /// pipe categories use 0. Caged and portals leave startIndex to BrushCategory's default.
        /// </summary>
        private readonly IList<BrushCategory> _brushCategories = new List<BrushCategory>() {
            new BrushCategory() { 
                // Tiered pieces repeat one type code and step hitpoints with the sprite number;
                // for example, background type "X" runs from hex_1 with '1' to hex_5 with '5'.
                // Portals list eight pairs of a "p" and a "P" entry that share one options letter
                // from 'a' to 'h'. The pipe categories set editor_spriteId and no spriteId.
                // line_start_N sets options to N and walks the five colors after N with
                // wrap-around, so line_start_4 gives 5, 0, 1, 2, 3. Line starts use hitpoints '1',
                // pipe_part uses '2' and line_end uses '3'.
                name = "blocker/window", 
                key = KeyCode.W, 
                spriteId = "blocker", 
                startIndex = 1, 
                types = new[] {
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "+", spriteId = "blocker", hitpoints = '-'},
                    new BrushData() {layerId = LayerId.Items, typeId = "-", spriteId = "window", hitpoints = '-'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "A", spriteId = "spawner", hitpoints = '-'},
                    new BrushData() {layerId = LayerId.Items, typeId = "G", spriteId = "glue", hitpoints = '-'},
                    new BrushData() {layerId = LayerId.Items, typeId = "o", spriteId = "empty", hitpoints = '-'},
                }
            },
            new BrushCategory() { 
                name = "background", 
                key = KeyCode.B, 
                spriteId = "hex_" + 1, 
                startIndex = 1, 
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "X", spriteId = "hex_" + 1, hitpoints = '1'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "X", spriteId = "hex_" + 2, hitpoints = '2'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "X", spriteId = "hex_" + 3, hitpoints = '3'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "X", spriteId = "hex_" + 4, hitpoints = '4'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "X", spriteId = "hex_" + 5, hitpoints = '5'},
                }
            },
            new BrushCategory() { 
                name = "creators", 
                key = KeyCode.R, 
                spriteId = "creator_" + 1, 
                startIndex = 1, 
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "C", spriteId = "creator_" + 1, hitpoints = '1'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "C", spriteId = "creator_" + 2, hitpoints = '2'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "C", spriteId = "creator_" + 3, hitpoints = '3'},
                }
            },
            new BrushCategory() { 
                name = "enter_exit", 
                key = KeyCode.E, 
                spriteId = "exit", 
                startIndex = 1, 
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "E", spriteId = "exit", hitpoints = '-'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "N", spriteId = "hex_entrance", hitpoints = '-'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "Q", spriteId = "treasure_box_1", hitpoints = 'c'},
                }
            },
            new BrushCategory() { 
                name = "gems", key = KeyCode.A,
                spriteId = "random_color",
                startIndex = 0,
                types = new[] { 
                    new BrushData() {layerId = LayerId.Items, typeId = "o", spriteId = "hex_" + 0, hitpoints = '-'}, 
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "*", spriteId = "purple", color = '0'},
                    new BrushData() {layerId = LayerId.Items, typeId = "*", spriteId = "pink", color = '1'},
                    new BrushData() {layerId = LayerId.Items, typeId = "*", spriteId = "yellow", color = '2'},
                    new BrushData() {layerId = LayerId.Items, typeId = "*", spriteId = "red", color = '3'},
                    new BrushData() {layerId = LayerId.Items, typeId = "*", spriteId = "blue", color = '4'},
                    new BrushData() {layerId = LayerId.Items, typeId = "*", spriteId = "green", color = '5'}
                }
            },
            new BrushCategory() { 
                name = "supergems", 
                key = KeyCode.S, 
                spriteId = "bomb", 
                startIndex = 1,
                types = new[] { 
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "b", spriteId = "bomb"},
                    new BrushData() {layerId = LayerId.Items, typeId = "s", spriteId = "bullet"},
                    new BrushData() {layerId = LayerId.Items, typeId = "r", spriteId = "rainbow"},
                    new BrushData() {layerId = LayerId.Items, typeId = "B", spriteId = "doublebomb"},
                    new BrushData() {layerId = LayerId.Items, typeId = "S", spriteId = "bulletstar"},
                    new BrushData() {layerId = LayerId.Items, typeId = "R", spriteId = "doublerainbow"},
                    new BrushData() {layerId = LayerId.Items, typeId = "Z", spriteId = "bulletbomb"},
                    new BrushData() {layerId = LayerId.Items, typeId = "h", spriteId = "tri_round_bomb"},
                }
            },
            new BrushCategory() { 
                name = "layered", 
                key = KeyCode.F, 
                spriteId = "layer_" + 1, 
                startIndex = 1,
                types = new[] { 
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "=", spriteId = "layer_" + 1, hitpoints = '1'},
                    new BrushData() {layerId = LayerId.Items, typeId = "=", spriteId = "layer_" + 2, hitpoints = '2'},
                    new BrushData() {layerId = LayerId.Items, typeId = "=", spriteId = "layer_" + 3, hitpoints = '3'},
                    new BrushData() {layerId = LayerId.Items, typeId = "=", spriteId = "layer_" + 4, hitpoints = '4'},
                    new BrushData() {layerId = LayerId.Items, typeId = "=", spriteId = "layer_" + 5, hitpoints = '5'},
                }
            },
            new BrushCategory() { 
                name = "dirt", 
                key = KeyCode.D, 
                spriteId = "dirt_" + 1, 
                startIndex = 1,
                types = new[] { 
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "d", spriteId = "dirt_" + 1, hitpoints = '1'},
                    new BrushData() {layerId = LayerId.Items, typeId = "d", spriteId = "dirt_" + 2, hitpoints = '2'},
                    new BrushData() {layerId = LayerId.Items, typeId = "d", spriteId = "dirt_" + 3, hitpoints = '3'},
                    new BrushData() {layerId = LayerId.Items, typeId = "d", spriteId = "dirt_" + 4, hitpoints = '4'},
                    new BrushData() {layerId = LayerId.Items, typeId = "d", spriteId = "dirt_" + 5, hitpoints = '5'},
                }
            },
            new BrushCategory() { 
                name = "droppings", 
                key = KeyCode.X, 
                spriteId = "drop1",
                startIndex = 1,
                types = new[] { 
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "!", spriteId = "drop1", hitpoints = '-'},
                    new BrushData() {layerId = LayerId.Items, typeId = "|", spriteId = "drop2", hitpoints = '-'},
                    new BrushData() {layerId = LayerId.Items, typeId = ":", spriteId = "drop3", hitpoints = '-'},
                }
            },
            new BrushCategory() { 
                name = "cream", 
                key = KeyCode.V,
                spriteId = "cream",
                startIndex = 1,
                types = new[] { 
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "V", spriteId = "cream", hitpoints = '1'},
                    new BrushData() {layerId = LayerId.Items, typeId = "W", spriteId = "chocolate_machine", hitpoints = '-'},
                }
            },
            new BrushCategory() { 
                name = "caged", 
                key = KeyCode.C, 
                spriteId = "caged_" + 1,
                types = new[] { 
                    normalCover,
                    new BrushData() {layerId = LayerId.Covers, typeId = "#", spriteId = "caged_" + 1, hitpoints = '1'},
                    new BrushData() {layerId = LayerId.Covers, typeId = "#", spriteId = "caged_" + 2, hitpoints = '2'},
                    new BrushData() {layerId = LayerId.Covers, typeId = "#", spriteId = "caged_" + 3, hitpoints = '3'},
                    new BrushData() {layerId = LayerId.Covers, typeId = "#", spriteId = "caged_" + 4, hitpoints = '4'},
                    new BrushData() {layerId = LayerId.Covers, typeId = "#", spriteId = "caged_" + 5, hitpoints = '5'},
                }
            },
            new BrushCategory() { 
                name = "magnets", 
                key = KeyCode.M, 
                spriteId = "magnet",
                startIndex = 1,
                types = new[] { 
                    normalCover,
                    new BrushData() {layerId = LayerId.Covers, typeId = "M", spriteId = "magnet", hitpoints = '1'},
                }
            },
            new BrushCategory() { 
                name = "portals", 
                key = KeyCode.P, 
                spriteId = "portal_entrance_a",
                types = new[] { 
                    new BrushData() {layerId = LayerId.Covers, typeId = "-", spriteId = "hex_" + 0, hitpoints = '-'},
                    new BrushData() {layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_a", options = 'a'}, //portal a
                    new BrushData() {layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_a", options = 'a'}, //portal a
    
                    new BrushData() {layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_b", options = 'b'}, //portal b
                    new BrushData() {layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_b", options = 'b'}, //portal b
    
                    new BrushData() {layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_c", options = 'c'}, //portal c
                    new BrushData() {layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_c", options = 'c'}, //portal c
    
                    new BrushData() {layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_d", options = 'd'}, //portal d
                    new BrushData() {layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_d", options = 'd'}, //portal d
    
                    new BrushData() {layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_e", options = 'e'}, //portal e
                    new BrushData() {layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_e", options = 'e'}, //portal e
    
                    new BrushData() {layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_f", options = 'f'}, //portal f
                    new BrushData() {layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_f", options = 'f'}, //portal f
    
                    new BrushData() {layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_g", options = 'g'}, //portal g
                    new BrushData() {layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_g", options = 'g'}, //portal g
    
                    new BrushData() {layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_h", options = 'h'}, //portal h
                    new BrushData() {layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_h", options = 'h'}, //portal h
                }
            },
            new BrushCategory() { 
                name = "climber", 
                key = KeyCode.K, 
                spriteId = "Climber_Random", 
                startIndex = 0, 
                types = new[] { 
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Random", color = '?'},
                    new BrushData() {layerId = LayerId.Items, typeId = "c", spriteId = "Climber_PURPLE", color = '0'},
                    new BrushData() {layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Pink", color = '1'},
                    new BrushData() {layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Yellow", color = '2'},
                    new BrushData() {layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Red", color = '3'},
                    new BrushData() {layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Blue", color = '4'},
                    new BrushData() {layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Green", color = '5'},
                    new BrushData() {layerId = LayerId.Covers, typeId = "S", spriteId = "hex_entrance", hitpoints = '-'},
                }
            },
            new BrushCategory() { 
                name = "wheel", 
                key = KeyCode.H, 
                spriteId = "Wheel_6Gem", 
                startIndex = 0,
                types = new[] { 
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "w", spriteId = "Wheel_4Gem", hitpoints = '4'},
                    new BrushData() {layerId = LayerId.Items, typeId = "w", spriteId = "Wheel_5Gem", hitpoints = '5'},
                    new BrushData() {layerId = LayerId.Items, typeId = "w", spriteId = "Wheel_6Gem", hitpoints = '6'},
                }
            },
            new BrushCategory() { 
                name = "Bricks", 
                key = KeyCode.U, 
                spriteId = "bricks_" + 1,
                startIndex = 0,
                types = new[] { 
                    normalCover,
                    new BrushData() {layerId = LayerId.Covers, typeId = "U", spriteId = "bricks_" + 1, hitpoints = '1'},
                    new BrushData() {layerId = LayerId.Covers, typeId = "U", spriteId = "bricks_" + 2, hitpoints = '2'},
                    new BrushData() {layerId = LayerId.Covers, typeId = "U", spriteId = "bricks_" + 3, hitpoints = '3'},
                    new BrushData() {layerId = LayerId.Covers, typeId = "U", spriteId = "bricks_" + 4, hitpoints = '4'},
                }
            },
            new BrushCategory() { 
                name = "cannongem", 
                key = KeyCode.N, 
                spriteId = "cannon_gem_random", 
                startIndex = 0,
                types = new[] { 
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_random", color = '?', options = '?'},
                    new BrushData() {layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_purple", color = '0', options = '?'},
                    new BrushData() {layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_pink", color = '1', options = '?'},
                    new BrushData() {layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_yellow", color = '2', options = '?'},
                    new BrushData() {layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_red", color = '3', options = '?'},
                    new BrushData() {layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_blue", color = '4', options = '?'},
                    new BrushData() {layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_green", color = '5', options = '?'}
                }
            },
            new BrushCategory() { 
                name = "question", 
                key = KeyCode.Q, 
                spriteId = "purple_box", 
                startIndex = 0,
                types = new[] { 
                    randomColor,
                    new BrushData() {layerId = LayerId.Items, typeId = "Q", spriteId = "purple_box", color = '0'},
                    new BrushData() {layerId = LayerId.Items, typeId = "Q", spriteId = "pink_box", color = '1'},
                    new BrushData() {layerId = LayerId.Items, typeId = "Q", spriteId = "yellow_box", color = '2'},
                    new BrushData() {layerId = LayerId.Items, typeId = "Q", spriteId = "orange_box", color = '3'},
                    new BrushData() {layerId = LayerId.Items, typeId = "Q", spriteId = "white_box", color = '4'},
                    new BrushData() {layerId = LayerId.Items, typeId = "Q", spriteId = "green_box", color = '5'}
                }
            },
            new BrushCategory() { 
                name = "line_start_0", 
                key = KeyCode.P, 
                spriteId = "pipe_start_0", 
                startIndex = 0,
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_1", hitpoints = '1', options = '0', color = '1'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_2", hitpoints = '1', options = '0', color = '2'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_3", hitpoints = '1', options = '0', color = '3'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_4", hitpoints = '1', options = '0', color = '4'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_5", hitpoints = '1', options = '0', color = '5'},
                }
            },
            new BrushCategory() { 
                name = "line_start_1", 
                key = KeyCode.P, 
                spriteId = "pipe_start_1", 
                startIndex = 0,
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_2", hitpoints = '1', options = '1', color = '2'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_3", hitpoints = '1', options = '1', color = '3'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_4", hitpoints = '1', options = '1', color = '4'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_5", hitpoints = '1', options = '1', color = '5'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_0", hitpoints = '1', options = '1', color = '0'},
                }
            },
            new BrushCategory() { 
                name = "line_start_2", 
                key = KeyCode.P, 
                spriteId = "pipe_start_2", 
                startIndex = 0,
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_3", hitpoints = '1', options = '2', color = '3'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_4", hitpoints = '1', options = '2', color = '4'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_5", hitpoints = '1', options = '2', color = '5'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_0", hitpoints = '1', options = '2', color = '0'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_1", hitpoints = '1', options = '2', color = '1'},
                }
            },
            new BrushCategory() { 
                name = "line_start_3", 
                key = KeyCode.P, 
                spriteId = "pipe_start_3", 
                startIndex = 0,
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_4", hitpoints = '1', options = '3', color = '4'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_5", hitpoints = '1', options = '3', color = '5'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_0", hitpoints = '1', options = '3', color = '0'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_1", hitpoints = '1', options = '3', color = '1'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_2", hitpoints = '1', options = '3', color = '2'},
                }
            },
            new BrushCategory() { 
                name = "line_start_4", 
                key = KeyCode.P, 
                spriteId = "pipe_start_4", 
                startIndex = 0,
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_5", hitpoints = '1', options = '4', color = '5'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_0", hitpoints = '1', options = '4', color = '0'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_1", hitpoints = '1', options = '4', color = '1'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_2", hitpoints = '1', options = '4', color = '2'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_3", hitpoints = '1', options = '4', color = '3'},
                }
            },
            new BrushCategory() { 
                name = "line_start_5", 
                key = KeyCode.P, 
                spriteId = "pipe_start_5", 
                startIndex = 0,
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_0", hitpoints = '1', options = '5', color = '0'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_1", hitpoints = '1', options = '5', color = '1'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_2", hitpoints = '1', options = '5', color = '2'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_3", hitpoints = '1', options = '5', color = '3'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_4", hitpoints = '1', options = '5', color = '4'},
                }
            },
            new BrushCategory() { 
                name = "pipe_part", 
                key = KeyCode.P, 
                spriteId = "pipe_part_0", 
                startIndex = 0,
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_0", hitpoints = '2', options = '0'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_1", hitpoints = '2', options = '1'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_2", hitpoints = '2', options = '2'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_3", hitpoints = '2', options = '3'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_4", hitpoints = '2', options = '4'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_5", hitpoints = '2', options = '5'},
                }
            },
            new BrushCategory() { 
                name = "line_end", 
                key = KeyCode.P, 
                spriteId = "pipe_end_0",
                startIndex = 0,
                types = new[] { 
                    normalField,
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_0", hitpoints = '3', options = '0'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_1", hitpoints = '3', options = '1'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_2", hitpoints = '3', options = '2'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_3", hitpoints = '3', options = '3'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_4", hitpoints = '3', options = '4'},
                    new BrushData() {layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_5", hitpoints = '3', options = '5'},
                }
            },
        };
        /// <summary>
        /// Resolves the current categoryIndex and brushIndex into one BrushData on each read.
        /// Nothing is cached, so the result changes as soon as either index does.
        /// </summary>
        public BrushData currentBrush
        {
            get
            {
                // No range check. With categoryIndex on creators (4 entries), a brushIndex of 4 or
                // more makes the indexer throw. The index must therefore be brought into range
                // before this is read, as the mediator's CycleBrush does with its wrap before
                // reading it.
                var data = brushCategory.types[brushIndex];
                return data;
            }
        }

        /// <summary>
        /// Builds a new list on each call, with one key per category in palette order, so a key's
        /// position equals that category's index. Keys are not unique: KeyCode.P belongs to nine
        /// categories (portals, the six line_start ones, pipe_part and line_end), so a key alone
        /// does not identify a category.
        /// </summary>
        public IList<KeyCode> GetCategoryKeys()
        {
            var list = new List<KeyCode>();
            // The loop variable hides the brushCategory property inside the loop. The loop walks
            // all categories, not just the selected one.
            foreach(var brushCategory in _brushCategories)
            {
                list.Add(brushCategory.key);
            }
            return list;
        }
    }
}
