/// <summary>
/// ログイン記録に基づくデイリーボーナス提供のコマンド。
/// </summary>
public static class DailyBonusCommand
{
	public static void Execute()
	{
		var applicationInfo = ApplicationInfoObject.Instance;
		var bootRecord = new BootRecord(System.DateTime.Now);
		if (applicationInfo.ExistBootRecord(bootRecord))
		{
			// 同じ日に記録済みなら止める
			return;
		}
		
		applicationInfo.AddBootRecord(bootRecord);
		// The count is read only after the new record is added and old records are pruned.
		applicationInfo.GCBootRecord();
		applicationInfo.Save();

		var bootCount = applicationInfo.BootRecordCount();
		// A count of 1 means this launch is the only record kept, so only later launch days reach
		// the roulette.
		if (bootCount == 1)
		{
			// 初回起動時はデータに入れてるだけ
			return;
		}
		
		// ルーレットを即開始
		var dialogManager = DialogManager.Instance;
		// The dialog is created, typed as a daily bonus and played in one chain, followed by a
		// sound effect.
		dialogManager.CreateRouletteReward()
			.SetType(RouletteController.Type.DailyBonus)
			.PlayRoulette();

		Belravio.ManagerBase<Belravio.AudioManager>.Instance.PlaySE(Belravio.Audio.SE.se_get_hint);
	}
}
