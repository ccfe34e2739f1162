/*
 * Background-music and sound-effect ids; their integer values are indices into AudioConfig's clip
 * lists, so their order matters.
 */
namespace Belravio.Audio
{
	public enum BGM
	{
		bgm_top,
		bgm_stage1,
		bgm_stage2,
		bgm_stage3,
		bgm_stage4,
	}

	public enum SE
	{
		se_select,
		se_clear,
		se_color_fill,
		se_button_hint,
		se_button_no_hint,
		se_get_hint,
		se_show_coins,
		se_get_coins,
		se_move_roulette,
		se_show_box,
		se_open_box,
	}
}
