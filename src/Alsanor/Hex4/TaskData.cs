/*
 * Two records of a task's id, completion and reward flags; the item record also tracks a progress
 * value.
 */
namespace Alsanor.Hex4 {
	public class TaskData {
		public TaskData(int id) {
			this.id = id;
		}

		public int id;
		public int sharereward;
		public bool IsComplte;
		//是否已经领取
		public bool reward;
	}

	public class TaskItemData {
		public TaskItemData(int id) {
			this.id = id;
		}

		public int id;
		public int currentValue;
		public bool isCpmplete;
		//是否已经领取
		public bool reward;

		/// <summary>
		/// Adds by default, so 5 then (3) gives 8; passing (3, true) overwrites the value to 3.
		/// </summary>
		public void SetCurrentValue(int value, bool isTotal = false) {
			if (!isTotal) {
				this.currentValue += value;
			}
			else {
				this.currentValue = value;
			}
		}
	}
}
