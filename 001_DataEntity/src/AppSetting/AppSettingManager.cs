using System.Configuration;

namespace DataEntity.AppSetting
{
	/// <summary>
	/// 应用使用的参数管理
	/// </summary>
	class AppSettingManager
	{
		/// <summary>
		/// 根据参数名获取配置参数
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string getAppSetting(string key) 
		{
			// Returns null when no appSettings entry has this key, and ObjectOperator relies on
			// that null to detect an unset option.
			return ConfigurationSettings.AppSettings[key];
		}

		/// <summary>
		/// 根据参数索引获取配置参数
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public static string getAppSetting(int index) 
		{
			return ConfigurationSettings.AppSettings[index];
		}
	}
}
