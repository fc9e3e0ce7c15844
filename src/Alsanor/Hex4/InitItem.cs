/*
 * Turns an injected entity into a board item based on a one-character type code, mostly by calling
 * the matching item factory method. Colours and cannon directions come from the level's items
 * "colors" entry, and cleaner directions from its "options" entry. Both are read at the cell's
 * column and scroll-adjusted row, and "?" means a random colour or direction 7. The options object
 * decides whether some colours come from level data and passes hit points to multi-hit items.
 * Several bomb codes also play a creation sound, the cream item gets an idle event queued, and an
 * unknown code leaves the entity untouched.
 */
using System;
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class InitItem : strange.extensions.command.impl.Command
    {
        [Inject]
        public Entity item { get; set; }

        [Inject]
        public string type { get; set; }

        [Inject]
        public int index { get; set; }

        [Inject]
        public InitItemOptionsVO options { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        public override void Execute()
        {
            // Only the cases that need a colour or a direction assign these. The defaults are
            // never passed on.
            ColorId colorId = ColorId.None;
            int direction = 0;

            switch (type)
            {
                case "*":
                    // With initFromLevelData false, the level's colour is ignored and
                    // ColorId.Random is used. The climber case follows the same rule.
                    colorId = options.initFromLevelData ? GetColorId() : ColorId.Random;
                    itemFactory.InitNormalGem(item, index, colorId);
                    break;
                case "-":
                    itemFactory.InitWindowGem(item, index);
                    break;
                case "+":
                    itemFactory.InitBlockingGem(item, index);
                    break;
                case "G":
                    itemFactory.InitGlue(item, index);
                    break;
                case "=":
                    // Layered, dirt and "i" items all receive the level-data flag and
                    // options.hitpoints, which stays -1 unless the caller set it.
                    itemFactory.InitLayeredItem(item, index, options.initFromLevelData, options.hitpoints);
                    break;
                case "d":
                    itemFactory.InitDirtGem(item, index, options.initFromLevelData, options.hitpoints);
                    break;
                case "!":
                    // The three drop codes share one factory method and differ only in ItemTypeId
                    // Drop1, Drop2 or Drop3.
                    itemFactory.InitDroppingItem(item, index, ItemTypeId.Drop1);
                    break;
                case "|":
                    itemFactory.InitDroppingItem(item, index, ItemTypeId.Drop2);
                    break;
                case ":":
                    itemFactory.InitDroppingItem(item, index, ItemTypeId.Drop3);
                    break;
                case "M":
                    itemFactory.InitEventDroppingItem(item, index, ItemTypeId.EventDrop1);
                    break;
                case "t":
                    var levelNum = level.levelNum;
                    // levelNum is treated as one-based, so level 1 reads row 0. Its third entry is
                    // passed as the star number, and a levelNum of 0 or beyond the table throws
                    // IndexOutOfRangeException.
                    int starNum = TreasureBoxConstants.treasureBoxMap[levelNum-1][2];
                    itemFactory.InitTreasureBoxDroppingItem(item, index, starNum, ItemTypeId.TreasureBoxDrop1);
                    break;
                case "V":
					itemFactory.InitCreamItem(item, index);

                    ItemEvents.Event creamEvent = new ItemEvents.Event
                    {
                        id = ItemEventId.Idle,
                    };
                    // EnsureComponent returns the ItemEvents component, adding it if needed, and
                    // the Idle event is appended after the factory call.
                    ItemEvents itemsEvent = item.EnsureComponent<ItemEvents>(CId.ItemEvents);                  
                    itemsEvent.events.Add(creamEvent);
                    break;
                case "W":
                    itemFactory.InitCreamFactoryItem ( item, index );
                    break;
                case "o":
                    itemFactory.InitEmptyItem (item,index,LayerId.Items);
                    break;
                case "b":
                    itemFactory.InitRoundBomb (item,index);
                    break;
                case "s":
                    itemFactory.InitLineBomb (item,index);
                    break;
                case "r":
                    itemFactory.InitRainbow (item,index);
                    break;
                case "S":
                    itemFactory.InitStarBomb (item, index);
                    // The star, triple-line, double and triple bombs each play their own creation
                    // sound with the same second argument. The other bombs play none.
                    audioService.Play(AudioId.CreateBulletStar, 0.26f);
                    break;
                case "Z":
                    itemFactory.InitTriLineBomb (item,index);
                    audioService.Play(AudioId.CreateTripleLine, 0.26f);
                    break;
                case "B":
                    itemFactory.InitDoubleRoundBomb (item,index);
                    audioService.Play(AudioId.CreateDoubleBomb, 0.26f);
                    break;
                case "h":
                    itemFactory.InitTriRoundBomb (item,index);
                    audioService.Play(AudioId.CreateTripleBomb, 0.26f);
                    break;
                case "R":
                    itemFactory.InitDoubleRainbow (item,index);
                    break;
                case "c":
                    colorId = options.initFromLevelData ? GetColorId() : ColorId.Random;
                    itemFactory.InitClimber(item, index, colorId);
                    break;
                case "$":
                    itemFactory.InitBoss (item, index);
                    break;
                case "%":
                    itemFactory.InitBossPart (item, index);
                    break;
                // This code is the full-width yen character, not an ASCII one, so level data must
                // contain that exact character.
                case "￥":
                    itemFactory.InitTreasureBox(item, index);
                    break;
                case "E":
                    itemFactory.InitTreasureBoxPart(item, index);
                    break;
				case "w":
					// The wheel gets a fixed value of 6 instead of options.hitpoints.
					itemFactory.InitWheel ( item, index, options.initFromLevelData, 6 );
					break;
				case "n":
					itemFactory.InitSnake ( item, index );
					break;
                case "C":
                    // "C" and "K" use the same cannon factory method and differ only in the
                    // boolean passed.
                    itemFactory.InitCannon ( item, index, true);
                    break;
                case "K":
                    itemFactory.InitCannon ( item, index, false);
                    break;
                case "g":
                    // Unlike "*" and "c", this reads the colour from level data regardless of
                    // initFromLevelData. GetDirection reads the same "colors" entry as a number.
                    colorId = GetColorId();
                    direction = GetDirection();
                    itemFactory.InitCannonGem ( item, index, colorId, direction );
                    break;
                case "Q":
                    colorId = GetColorId();
                    itemFactory.InitQuestionGem(item, index, colorId);
                    break;
                case "i":
                    itemFactory.InitIcanItem(item, index, options.initFromLevelData, options.hitpoints);
                    break;
				case "T":
					itemFactory.InitStone ( item, index );
					break;
				case "f":
					direction = GetOptionDirection();
					// "f" and "e" share InitCleaner and differ only in the boolean. Their
					// direction comes from the "options" entry.
					itemFactory.InitCleaner ( item, index, false, direction);
					break;
				case "e":
					direction = GetOptionDirection();
					itemFactory.InitCleaner ( item, index, true, direction);
					break;
                case "y":
                    colorId = GetColorId();
                    itemFactory.InitKey(item, index, colorId);
                    break;
            }
        }

        /// <summary>
        /// "?" gives ColorId.Random. Any other value is prefixed with "Color", so "3" looks up
        /// "Color3", and a missing (null) value becomes just "Color".
        /// </summary>
        ColorId GetColorId()
        {
            var gridX = board.GetGridX(index);
            var gridY = board.GetGridY(index) + board.scrollOffset;
            var colorValue = level.GetFromLayer("items", "colors", gridX, gridY);
            var isInvalid = colorValue == "?";
            return isInvalid ? ColorId.Random : colors.GetColorId("Color" + colorValue);
        }
        /// <summary>
        /// "?" gives 7. Otherwise the options entry is parsed as an integer, and null or
        /// non-numeric text makes int.Parse throw.
        /// </summary>
        int GetOptionDirection()
        {
            var gridX = board.GetGridX(index);
            var gridY = board.GetGridY(index) + board.scrollOffset;
            var directionStr = level.GetFromLayer("items", "options", gridX, gridY);
            var isInvalid = directionStr == "?";
            return isInvalid ? 7 : int.Parse(directionStr);
        }
        /// <summary>
        /// The direction is read from the "colors" entry, not from "options". "?" gives 7 and "4"
        /// gives 4, and non-numeric text throws.
        /// </summary>
        int GetDirection()
        {
            var gridX = board.GetGridX(index);
            var gridY = board.GetGridY(index) + board.scrollOffset;
            var colorValue = level.GetFromLayer("items", "colors", gridX, gridY);
            var isInvalid = colorValue == "?";
            return isInvalid ? 7 : int.Parse(colorValue);
        }

    }
}
