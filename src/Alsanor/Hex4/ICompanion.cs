/*
 * Companion state: charge level with required, current and total charge, a bound item entity,
 * color and skill id, description and running localization keys, a cancel flag, move amount and
 * remaining moves, and an input type. Charge takes an amount and an optional item entity, which
 * defaults to null.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public interface ICompanion
    {
        CompanionState state { get; set; }

        float chargeLevel { get; }

        Entity item { get; set; }
		float currentCharge { get; set; }

        string currentState { get; set; }

		ColorId currentColor { get; set; }
		int skillID { get; set; }

        int requiredCharge {get; set;}
        float totalCharge { get; }

        string descriptionLocalizationKey {get; set;}
        LocalizationService.LocalizationKey runningLocalizationKey { get; set; }

        bool isCancelable { get; set; }

        int movesAmount { get; set; }
        int remainingMoves { get; set; }

        CompanionInputType inputType { get; set; }

        void Charge(float amount, Entity item = null);
        bool ShouldCharge();
        void Reset();
    }
}
