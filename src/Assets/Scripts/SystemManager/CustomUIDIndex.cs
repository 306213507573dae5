// Widget ids of the nickname change window and the hero card: numbers of their own, above every id the code writes as a number.
public enum CustomUIDIndex
{
	ChangeNickName_LogIn = 96000,
	ChangeNickName_NickNameInput = 96001,
	ChangeNickName_OKBtn = 96002,
	ChangeNickName_CloseBtn = 96003,
	ChangeNickName_ChangeNameBtn = 96004,
	CharCard_BackPanel = 96005,
	CharCard_CharListSlot = 96006,
	CharCard_EffectRoot = 96007,
	CharCard_CloseBtn = 96008,
}
