using System.Text.Json;
using UnityEngine;

namespace MelriLor.Core
{
	/// <summary>
	/// The app's project settings, read once from the ProjectConfig text asset in Resources.
	/// </summary>
	public class ProjectConfig
	{
		private static ProjectConfig _instance;

		public static ProjectConfig Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = JsonSerializer.Deserialize<ProjectConfig>(Resources.Load<TextAsset>("ProjectConfig").text);
				}
				return _instance;
			}
		}

		public string AppShortName { get; set; }
	}
}
