/*
 * Records one row per automated run into a results file. InitTrackFile names a new file from the
 * current time and must run before WriteLevelTrack. WriteLevelTrack reads score, stars, moves,
 * objectives and bomb usage from the injected game state, packs them into a Result and appends it
 * through ExcelFile. Because those services are read when writing, the call belongs at a point
 * where the finished round's state is still in place.
 */
using System;
using Alsanor.Hex4;
using UnityEngine;

namespace Hex4AI {
    public class AITrackWriter {

        public static AITrackWriter Instance
        {
            get {
                if (_instance == null) {
                    _instance = new AITrackWriter();
                }
                return _instance;
            }
        }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public IObjectives objectives { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IScore score { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        /// <summary>
        /// A relative path, so it resolves against the process's working directory.
        /// </summary>
        public string _AITrackExcelPath;
        private ExcelFile _AITrackExcelFile;

        private static AITrackWriter _instance = null;

        private string TEST_RESULT_BASE = "TestResult";

        public AITrackWriter() {

        }

        /// <summary>
        /// The time parts are not zero-padded and stop at the minute, so two sessions started in
        /// the same minute share a name, and the second appends to the first file. The content is
        /// tab-separated text despite the .xls extension.
        /// </summary>
        public void InitTrackFile() {
            DateTime date = GlobalUtility.TimeNow;
            string time = "_" + date.Year.ToString() + "_" + date.Month.ToString() + "_" + date.Day.ToString() + "_" + date.Hour.ToString() + "_" + date.Minute.ToString();
            _AITrackExcelPath = TEST_RESULT_BASE + time + ".xls";

            _AITrackExcelFile = new ExcelFile();
        }

        public void WriteLevelTrack(int _currentLevel, int _repeatTimes, bool isSuc, int _colorChangenum) {
            Result result = new Result();

            result.index = _repeatTimes;
            result.level = _currentLevel;
            result.succeed = isSuc;
            result.score = score.amount;
            int r = levelList.level.GetStarsForScore(score.amount);
            // Stars are clamped to at least 1, so a score worth 0 stars is recorded as 1.
            if (r < 1) {
                r = 1;
            }
            result.star = r;
            result.moves = round.moves;
            // Moves left is the move limit minus moves used, for example 30 - 22 = 8.
            result.leftMoves = round.maxMoves - round.moves;
            // Only uses of the S_ReplaceBomb skill are counted.
            result.skill_use_number = objectives.GetSkillCount(CompanionTypeId.S_ReplaceBomb);
            result.objectiveCollected = roundStats.objectiveItemsCollected;
            result.objectiveRequired = roundStats.objectiveItemsRequired;
            result.colorChanged = _colorChangenum;

            result.roundBombUsedNum = objectives.GetTypeCount(ItemTypeId.RoundBomb);
            result.doubleBombUsedNum = objectives.GetTypeCount(ItemTypeId.DoubleRoundBomb);
            result.lineBombUsedNum = objectives.GetTypeCount(ItemTypeId.LineBomb);
            result.triRoundBombUsedNum = objectives.GetTypeCount(ItemTypeId.TriRoundBomb);
            result.triLineBombUsedNum = objectives.GetTypeCount(ItemTypeId.TriLineBomb);
            result.starBombUsedNum = objectives.GetTypeCount(ItemTypeId.StarBomb);
            result.rainBombUsedNum = objectives.GetTypeCount(ItemTypeId.RainbowBomb);

            // Append writes a header first when the file does not exist yet.
            _AITrackExcelFile.Append(_AITrackExcelPath, result);
        }
    }
}
