/// <summary>
/// Twelve option indices numbered 0 to 11, BGM first and ChatColor last.
/// </summary>
public enum OptionTypeIndex
{
	BGM,
	SoundFx,
	ShowNormalDamage,
	BattleEffect,
	GoogleLogin,
	HideHomeBtn,
	NOReplayTalk,
	RealTimeChat,
	LowCPU,
	ShowCriDamage,
	AutoLock5Grade,
    ChatColor,
}
