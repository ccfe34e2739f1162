/*
 * Copies stage completion flags from the old per-mode preference storage into StageClearInfo, and
 * decides from the recorded update history whether that copy is still needed. Execute walks four
 * modes with five levels each, maps them onto one running level number, marks the completed stages
 * of each level and saves once at the end.
 */
using fill;

public static class DataMigrateCommand
{
	public static void Execute()
	{
		var stageModes = new[] { StageMode.Beginner, StageMode.Expert, StageMode.Professional, StageMode.Master };
		var level = 1;
		var managed = StageClearInfo.Instance;
		foreach (var stageMode in stageModes)
		{
			for (var j = 1; j <= 5; j++)
			{
				var states = GetCompleteState(stageMode, j);
				for (var i = 1; i <= 100; i++)
				{
					// Index i-1 maps stages 1 to 100 onto entries 0 to 99, so each array must hold
					// at least 100 entries.
					var completed = states[i - 1];
					if (completed)
					{
						managed.ClearStage(level, i);
					}
				}

				// Beginner levels 1 to 5 become levels 1 to 5, Expert levels become 6 to 10, and
				// so on up to Master level 5, which becomes 20.
				level++;
			}
		}
		
		managed.Save();
	}

	/// <summary>
	/// マイグレーションを実施する必要があるか判定する。
	/// </summary>
	/// <returns>実施必要=true</returns>
	public static bool RequireExecution()
	{
		var applicationInfo = ApplicationInfoObject.Instance;
		var list = applicationInfo.UpdateInfoHistory.AsReadOnly();
		if (list.Contains(Version.BundleVersion))
		{
			// 現在のバージョンが記録済みなら不要
			return false;
		}

		if (list.Count == 0)
		{
			// 空データだったら初回起動で不要
			return false;
		}

		// 直近アップデートで判定する。Stage記録を導入した420以上なら移行済みとする。
		var latestUpdateRecord = list[list.Count - 1];
		
		// ドットで展開されている場合もあるのでOmitしちゃう
		var replacedLatestUpdateRequest = latestUpdateRecord.Replace(".", string.Empty);
		int requestNumber;
		// A record of 4.2.0 becomes 420 and passes the check, while 4.1.9 becomes 419 and text
		// that does not parse both fall through to true.
		if (int.TryParse(replacedLatestUpdateRequest, out requestNumber) && requestNumber >= 420)
		{
			// 変換できて、最後の数値が420以上なら不要
			return false;
		}
		
		return true;
	}

	public static bool[] GetCompleteState(StageMode stageMode, int level)
	{
		switch (stageMode)
		{
			case StageMode.Beginner:
				return PreferenceManager.GetStageCompleteStateBeginner(level);
			case StageMode.Expert:
				return PreferenceManager.GetStageCompleteStateExpert(level);
			case StageMode.Professional:
				return PreferenceManager.GetStageCompleteStateProfessional(level);
			case StageMode.Master:
				return PreferenceManager.GetStageCompleteStateMaster(level);
			default:
				throw new System.InvalidOperationException("Mode not found.");
		}
	}
}
