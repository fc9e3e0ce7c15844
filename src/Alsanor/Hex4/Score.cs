/*
 * Accumulates the total score and a per-field breakdown. AddScore adds a start-item bonus from
 * GameMediator_UGUI, then applies the multiplier. PostReset clears everything, while Reset clears
 * only the field breakdown and keeps the total and multiplier.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class Score : IScore {

        private int _amount = 0;
        private int _amountBySkill = 0;
        private float _multiplier = 1f;
        private List<int> fieldScores = new List<int>();

        public Score() {
        }

        [PostConstruct]
        public void PostReset() {
            _amount = 0;
            _amountBySkill = 0;
            _multiplier = 1f;
            fieldScores.Clear();

        }

        public int amount {
            get { return _amount; }
            set { _amount = value; }
        }

        public int amountBySkill {
            get { return _amountBySkill; }
            set { _amountBySkill = value; }
        }

        public void Reset() {
            fieldScores.Clear();
        }

        public void AddScore(int amount, int fieldIndex){

            int added = GameMediator_UGUI.Instance.GetStartItemEffect_AddScore(amount);
            amount += added;

            // The product is truncated. For example, 15 at a multiplier of 1.5 adds 22.
            int value = (int)(amount * _multiplier);
            _amount += value;

            // Grows the list with zeros up to fieldIndex. For example, with a count of 1 and an
            // index of 3, three zeros are added.
            for (int i = fieldScores.Count; i <= fieldIndex; i++) {
                fieldScores.Add (0);
            }
            fieldScores [fieldIndex] += value;
        }

        public void SetMultiplier(float multiplier){
            _multiplier = multiplier;
        }

        /// <summary>
        /// An index past the recorded fields reads as 0.
        /// </summary>
        public int GetFieldScore(int fieldIndex) {
            return fieldIndex < fieldScores.Count ? fieldScores [fieldIndex] : 0;
        }
    }

}
