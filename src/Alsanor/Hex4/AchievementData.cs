namespace Alsanor.Hex4 {
    /// <summary>
    /// isComplete and isClear are separate: the first means the goal was reached, the second means
    /// the reward was claimed. The constructor leaves isComplete at its default of false.
    /// </summary>
    public class AchievementData {
        /// <summary>
        /// 构造成就的数据类
        /// </summary>
        /// <param name="_id">当前成就的id </param>
        public AchievementData(int _id) {
            id = _id;
            progressNum = 0;
            isClear = false;
        }
        /// <summary>
        /// 成就id 
        /// </summary>
        public int id;
        /// <summary>
        /// 进度 值/额外值
        /// </summary>
        public int progressNum;
        /// <summary>
        /// 当前是否已经完成了
        /// </summary>
        public bool isComplete;
        /// <summary>
        /// 是否已领取完成成就
        /// </summary>
        public bool isClear;
    }//**** End public class AchievementData
}
