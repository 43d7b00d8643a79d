/*
 * Resolves named string settings through three layers: the application's own appSettings first,
 * then a config file found next to the assembly's folder, then built-in defaults. Each getter
 * below is a thin wrapper that passes one fixed key to GetSetting. To add a setting, add a key to
 * the config and, if it needs one, a default case in the switch.
 */
using System;
using System.IO;
using System.Configuration;
using System.Reflection;

namespace Welsavex.Autobahn.Common
{
	/// <summary>
	/// Summary description for ConfigSetting.
	/// </summary>
	public class ConfigSetting
	{
		public ConfigSetting()
		{

		}

		/// <summary>
		/// Goes up two levels from the assembly file: for an assembly at C:\App\bin\x.dll,
		/// GetDirectoryName gives C:\App\bin, its parent is C:\App, and the result is a file under
		/// C:\App\config.
		/// </summary>
		public static string GetConfigFilePath()
		{
			return Path.Combine(Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)).FullName, Path.Combine("config", "Autobahn.config"));
		}

		public static string GetSetting(string settingName)
		{
			string result;
			try
			{
				// A missing key makes the indexer return null, so ToString throws
				// NullReferenceException and control drops to the fallback file; any other
				// exception type escapes this method.
				result = ConfigurationManager.AppSettings[settingName].ToString();
			}
			catch(NullReferenceException )
			{
				try 
				{
					//try to reload setting
					ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
					fileMap.ExeConfigFilename = GetConfigFilePath();
					// A key absent from the mapped file makes Settings[settingName] null, so
					// .Value throws; that case, or a missing or unreadable file, falls through to
					// the hard-coded defaults below.
					result = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None).AppSettings.Settings[settingName].Value;
				}
				catch(Exception)
				{
					// OK - finally create default data
					Assembly appAssembly = Assembly.GetExecutingAssembly();
					// rootDir is the folder that holds the assembly, and appDir is its parent, the
					// same base GetConfigFilePath uses. With C:\App\bin\x.dll, jobdefdir defaults
					// to C:\App\jobdef\.
					string rootDir = Directory.GetParent(appAssembly.Location).FullName;
					string appDir = Directory.GetParent(rootDir).FullName;

					// Any name with no case below falls back to the application folder path rather
					// than null, so callers always get a non-null string from this layer.
					string returnValue = appDir;
					switch (settingName)
					{
						case "version":
							returnValue = "3.03.130201.01";
							break;
						case "autobahnroot":
							returnValue = appDir;
							break;
						case "jobdefdir":
							returnValue = Path.Combine(appDir,@"jobdef\");
							break;
						case "jobstatusdir":
							returnValue = Path.Combine(appDir,@"jobstatus\");
							break;
						case "imgdir":
							returnValue = Path.Combine(appDir,@"img\");
							break;
						case "pdfjunctiondir":
							returnValue = Path.Combine(appDir,@"pj\");
							break;
						case "tiffjunctiondir":
							returnValue = Path.Combine(appDir,@"tj\");
							break;
						case "mergeflag":
							returnValue = "false";
							break;
						case "autobahntemp":
							returnValue = Path.Combine(appDir,@"temp\");
							break;
						case "autobahnwork":
							returnValue = Path.Combine(appDir,@"work\");
							break;
						case "steptypedefdir":
							returnValue = Path.Combine(appDir,@"steptype\");
							break;
						case "logsdir":
							returnValue = Path.Combine(appDir,@"logs\");
							break;
						case "licensexmlfile":
							returnValue = Path.Combine(appDir,@"license\LicenseConfig.xml");
							break;
						case "licensefile":
							returnValue = Path.Combine(appDir,@"license\LicenseConfig.xml");
							break;
						case "referencefile":
							returnValue = Path.Combine(appDir,@"docs\Autobahn.pdf");
							break;
						case "remote.host":
							returnValue = "localhost";
							break;
						case "remote.port":
							returnValue = "51233";
							break;
						case "inputdelay":
							returnValue = "0";
							break;
						case "remote.objectName":
							returnValue = "AutobahnRemoteObject";
							break;
						case "smtpport":
							returnValue = "25";
							break;
					}
					// Returns straight from the fallback, so result is only used on the two
					// config-file paths.
					return returnValue;
				}
			}
			return result;
		}

		// mail server info
		public static string GetServerName()
		{
			// servername, username, password and authentication have no default case, so when
			// neither config supplies them, these getters return the application folder path.
			return GetSetting("servername");
		}

		public static string GetServerPort()
		{
			return GetSetting("smtpport");
		}

		public static string GetUserName()
		{
			return GetSetting("username");
		}

		public static string GetPassword()
		{
			return GetSetting("password");
		}

		public static string GetAuthentication()
		{
			return GetSetting("authentication");
		}

		// job define dir
		public static string GetJobDefineDir()
		{
			return GetSetting("jobdefdir");
		}

		public static string GetJobStatusDir()
		{
			return GetSetting("jobstatusdir");
		}

		// step type define dir
		public static string GetStepTypeDefineDir()
		{
			return GetSetting("steptypedefdir");
		}

		// image dir that contains jpg and tif
		public static string GetImageDir()
		{
			return GetSetting("imgdir");
		}
		
		// autobahn root
		public static string GetRootDir()
		{
			return GetSetting("autobahnroot");
		}

		// work dir
		public static string GetWorkDir()
		{
			return GetSetting("autobahnwork");
		}

		// temp dir
		public static string GetTempDir()
		{
			return GetSetting("autobahntemp");
		}

		// log dir
		public static string GetLogDir()
		{
			return GetSetting("logsdir");
		}
		public static string GetPdfJunctionDir()
		{
			return GetSetting("pdfjunctiondir");
		}
		public static string GetTiffJunctionDir()
		{
			return GetSetting("tiffjunctiondir");
		}
		/// <summary>
		/// The default is the string "false", not a bool; callers must parse the text themselves.
		/// </summary>
		public static string GetMergeFlag()
		{
			string result;
			result = GetSetting("mergeflag");
			return result;
		}

		public static string GetRemoteHost()
		{
			return GetSetting("remote.host");
		
		}
		public static string GetRemotePort()
		{
			return GetSetting("remote.port");
		}
		public static string GetInputDelay()
		{
			return GetSetting("inputdelay");
		}
		public static string GetRemoteObjectName()
		{
			return GetSetting("remote.objectName");
		}
		public static string GetReferenceFile()
		{
			return GetSetting("referencefile");
		}

		/// <summary>
		/// This is the path ModuleChange loads in CreateModuleChange and HasParallelJob, and
		/// rewrites in WriteModuleState.
		/// </summary>
		public static string GetLicenseXmlFile()
		{
			return GetSetting("licensexmlfile");
		}

		public static string GetVersion()
		{
			return GetSetting("version");
		}
	}
}
