using System;
using System.Collections.Generic;

/// <summary>
/// One row of the levels table: a machine reaches the level at xp units and the next one at nextXp.
/// starCount stars show on the progress bar named image. A bonus above 1 is applied to the machine
/// as an upgrade of the given type when the level is reached.
/// </summary>
public class GameLevel
{
	public int level;
	public double xp;
	public double nextXp;
	public int starCount;
	public string image;
	public double bonus;
	public ClickerConstants.UpgradeType type;

	public GameLevel()
	{
	}

	public GameLevel(Dictionary<string, object> data)
	{
		if (data != null)
		{
			if (data.ContainsKey("Level"))
			{
				level = JSONTools.ReadInt(data["Level"]);
			}
			if (data.ContainsKey("Xp"))
			{
				xp = JSONTools.ReadDouble(data["Xp"]);
			}
			if (data.ContainsKey("NextXp"))
			{
				nextXp = JSONTools.ReadDouble(data["NextXp"]);
			}
			if (data.ContainsKey("Stars"))
			{
				starCount = JSONTools.ReadInt(data["Stars"]);
			}
			if (data.ContainsKey("Image"))
			{
				image = data["Image"].ToString();
			}
			if (data.ContainsKey("Bonus"))
			{
				bonus = JSONTools.ReadDouble(data["Bonus"]);
			}
			if (data.ContainsKey("Type"))
			{
				type = (ClickerConstants.UpgradeType)Enum.Parse(typeof(ClickerConstants.UpgradeType), data["Type"].ToString());
			}
		}
	}
}
