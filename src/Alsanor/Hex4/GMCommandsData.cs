namespace Alsanor.Hex4 {
	/// <summary>
	/// 该类用于记录GM中输入的数据
	/// </summary>
	public class GMCommandsData {
		

		/// <summary>
		/// 命令内容
		/// </summary>
		public string command;

		/// <summary>
		/// 输入的值
		/// </summary>
		public int number;

		/// <summary>
		/// 描述
		/// </summary>
		public string description;

        /// <summary>
        /// Extra argument for a GM command, in addition to command and number.
        /// </summary>
        public string param;
    }
}
