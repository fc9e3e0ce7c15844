/*
 * Holds device details captured once in the constructor; only region can be changed afterwards,
 * through SetRegion.
 */
using UnityEngine;

namespace EvleRix.Data
{
	public class Device {
		string deviceid;
		string model;
		string os;
		string ram;
		string cpu;
		string display;
		string region;

		/// <summary>
		/// Resolution comes before memory size in the arguments and is stored in display, while
		/// memorySize goes to ram and countryCode to region.
		/// </summary>
		public Device (string deviceId, string deviceModel, string operatingSystem, string resolution, string memorySize, 
		              string cpuName, string countryCode) {
			deviceid = deviceId;
			model = deviceModel;
			os = operatingSystem;
			display = resolution;
			ram = memorySize;
			cpu = cpuName;
			region = countryCode;
		}

		public void SetRegion(string regionName) {
			region = regionName;
		}

		public string GetDeviceID() {
			return deviceid;
		}

		public string GetDeviceModel() {
			return model;
		}

		public string GetOperatingSystem() {
			return os;
		}

		public string GetResolusion() {
			return display;
		}
	
		public string GetMemorySize() {
			return ram;
		}

		public string GetCpu() {
			return cpu;
		}

		public string GetRegion() {
			return region;
		}
	}
}
