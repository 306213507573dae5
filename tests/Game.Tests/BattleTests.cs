/*
 * Runs the battle code without a scene. The constructor creates each manager the battle reaches
 * through Main's static fields and loads the game tables first, because Hero and the stage's SST
 * read them. It then takes one PlayerLoop step. Some tests call StartStage, which spawns a deck,
 * sets the stage to PLAYING and steps frames until the state changes. The others set PLAYING
 * directly, add units to BattleManager by hand and step frames to watch damage, MP or the front
 * line. All five tests finish by asserting that PlayerLoop logged no exceptions.
 */
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so every test starts from a freshly reset loop
	/// and new managers.
	/// </summary>
	public BattleTests()
	{
		PlayerLoop.Reset();
		Main.m_GameTableManager = Add<GameTableManager>();
		Main.m_GameTableManager.LoadGameTable();
		Main.m_UserData = Add<UserData>();
		// Passing true also returns inactive children. The root's own Transform is in the result,
		// so it is skipped and only the children are destroyed.
		foreach (Transform pChild in Main.m_UserData.GetComponentsInChildren<Transform>(true))
		{
			if (pChild != Main.m_UserData.transform)
				Object.Destroy(pChild.gameObject);	// no scene links these: its Start makes its value controllers
		}
		Main.m_CharacterManager = Add<CharacterManager>();
		Main.m_CharacterManager.m_CurPrincessCostumIndex = 80;
		Main.m_SFXManager = Add<SFXManager>();
		Main.m_SFXManager.m_AudioSource = new AudioClip[0];

		// Windows whose Start would read saved files stay inactive; the battle only asks them.
		GameObject pInactive = new GameObject("Inactive");
		// The holder is made inactive before the components are added, so Unity never calls Start
		// on them. InitGUI is called by hand instead.
		pInactive.SetActive(false);
		Main.m_OptionWindow = pInactive.AddComponent<OptionWindow>();
		Main.m_OptionWindow.InitGUI();
		Main.m_UsePotionWindow = pInactive.AddComponent<UsePotionWindow>();

		Main.m_StageResultWindow = Add<StageResultWindow>();
		Main.m_StageResultWindow.InitGUI();
		Main.m_DayDungeonResultWindow = Add<DayDungeonResultWindow>();
		Main.m_DayDungeonResultWindow.InitGUI();
		Main.m_StageWindowManager = Add<StageWindowManager>();
		Main.m_StageWindowManager.InitGUI();
		Main.m_StageWindowManager.OpenWindow();
		Main.m_ArrowManager = Add<ArrowManager>();
		Main.m_DamageNumManager = Add<DamageNumManager>();
		Main.m_FarmDropItemManager = Add<FarmDropItemManager>();
		Main.m_Stage = Add<Stage>();
		Main.m_Stage.m_StageType = StageType.Normal;
		Main.m_Stage.m_CurSST = Main.m_GameTableManager.Find_SST_Table(0);
		Main.m_BattleManager = Add<BattleManager>();
		// One step lets every component added above run its first frame before any test body acts.
		PlayerLoop.Step();
	}

	/// <summary>
	/// Each component gets its own GameObject, named after its type. For example,
	/// Add&lt;Stage&gt;() creates an object named "Stage".
	/// </summary>
	static T Add<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// Builds an inventory hero without a server reply. The unique index is 1000 plus the char
	/// index, so Hero(6, 30) gets 1006, and two heroes with the same char index share one unique
	/// index.
	/// </summary>
	static CharInvenData Hero(int _CharIndex, int _Level)
	{
		CharInvenData pChar = new CharInvenData();
		pChar.m_UniqueIndex = 1000 + _CharIndex;
		pChar.m_CharIndex = _CharIndex;
		pChar.pCHT = Main.m_GameTableManager.Find_CHT_Table(_CharIndex);
		pChar.m_CurGrade = pChar.pCHT.m_DefaultGrade;
		// Exp is set to exactly the level's minimum, so the hero sits at the start of _Level.
		pChar.m_CurExp = Main.m_GameTableManager.Find_LVT_Table(_Level).m_iMinExp;
		pChar.m_SpecialWeaponIndex = -1;
		for (int i = 0; i < pChar.m_RuneIndexes.Length; ++i)
			pChar.m_RuneIndexes[i] = -1;
		return pChar;
	}

	// Starts the stage where Stage's READY leaves it: my deck spawned, then the fight.
	static void StartStage(StageStateTable _pSST, params CharInvenData[] _Deck)
	{
		for (int i = 0; i < _Deck.Length; ++i)
			Main.m_CharacterManager.SetCharacter(i, _Deck[i], false);
		Main.m_Stage.m_CurSST = _pSST;

		// These fixed values come back out of GetClientStageStartInfo in the strong-deck test.
		// ResetGroupInfo runs first and Reset runs after they are set.
		ServerStageStartInfo pServerInfo = new ServerStageStartInfo();
		pServerInfo.m_DropCoinCnt = 500;
		pServerInfo.m_ExpValue = 50;
		pServerInfo.m_ItemDropCnt = new int[] { 2, 1, 0, 0 };
		Main.m_BattleManager.ResetGroupInfo();
		Main.m_BattleManager.SetServerStageStartInfo(pServerInfo);
		Main.m_BattleManager.Reset();

		// The coroutine is started by name. The three simulated seconds let the spawn finish
		// before the fight begins.
		Main.m_Stage.StartCoroutine("SpawnAllyGroup");
		PlayerLoop.RunSeconds(3f);
		Main.m_Stage.m_fLeftTimeAttack = 60f;
		Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
		Main.m_Stage.StartCoroutine("FSM");

		// Stops once the state leaves PLAYING, for example at STAGECLEAR or GAMEOVER, and never
		// runs more than 2700 steps, so a fight that never ends cannot hang the test.
		for (int i = 0; i < 30 * 90 && Main.m_Stage.GetState() == GAMEROOMSTATE.PLAYING; ++i)
			PlayerLoop.Step();
	}

	[Fact]
	public void AStrongDeckClearsTheStageWithItsCounts()
	{
		// Both Hero(6, 30) calls get unique index 1006.
		StartStage(Main.m_GameTableManager.Find_SST_Table(0), Hero(6, 30), Hero(6, 30), Hero(5, 30));

		Assert.Equal(GAMEROOMSTATE.STAGECLEAR, Main.m_Stage.GetState());
		Assert.True(Main.m_BattleManager.m_fCurAllyFrontLine >= 1900f);		// the boss line comes at the second line

		ServerStageStartInfo pInfo = Main.m_BattleManager.GetClientStageStartInfo();
		Assert.Equal(500, (int)pInfo.m_DropCoinCnt);
		Assert.Equal(50, (int)pInfo.m_ExpValue);
		Assert.Equal(new int[] { 2, 1, 0, 0 }, pInfo.m_ItemDropCnt);
		// Adds up the buffed default HP of every non-ally unit still in m_UnitList. The client's
		// total attack value must equal that sum once both are truncated to long.
		double fEnemyHP = 0;
		foreach (Heron pUnit in Main.m_BattleManager.m_UnitList)
		{
			if (!pUnit.m_isAlly)
				fEnemyHP += pUnit.m_CharStateValue.m_BuffDefaultHP;
		}
		Assert.Equal((long)fEnemyHP, (long)pInfo.m_TotalAttackValue);

		// m_isClear can be set a few frames after the state change, so the test waits up to 30
		// more steps.
		for (int i = 0; i < 30 && pInfo.m_isClear != 1; ++i)
			PlayerLoop.Step();
		Assert.Equal(1, (int)pInfo.m_isClear);
		Assert.Empty(PlayerLoop.LoggedExceptions);
	}

	[Fact]
	public void AWeakDeckDiesAndTheStageIsOver()
	{
		// Raises the monster level on the row that StartStage then makes the stage's current SST.
		StageStateTable pSST = Main.m_GameTableManager.Find_SST_Table(0);
		pSST.m_iMonsterLevel = 20;
		StartStage(pSST, Hero(1, 1));

		Assert.Equal(GAMEROOMSTATE.GAMEOVER, Main.m_Stage.GetState());
		Assert.False(Main.m_BattleManager.isAliveGroup(true));
		Assert.True(Main.m_BattleManager.isAliveGroup(false));
		Assert.Empty(PlayerLoop.LoggedExceptions);
	}

	[Fact]
	public void ACriticalHitAndTheArtifactsMultiplyTheDamage()
	{
		// PLAYING is set without starting the FSM coroutine, so only the units added here act.
		Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
		CharInvenData pSquire = Hero(1, 10);
		pSquire.m_BuffIndex[0] = (int)BuffArrayType.KnightCriticalPercentUp;
		pSquire.m_BuffValue[0] = 100;
		Main.m_BattleManager.SetArtifactState(true, 0, "0,0,0,0,1");	// Knight Weapon V: knight attack +10%
		Heron pHero = Main.m_BattleManager.AddChar(pSquire, true, 0);
		Heron pTarget = Main.m_BattleManager.AddChar(Hero(6, 30), false, 0);
		pTarget.m_State = HeronState.Idle;
		double fFullHP = pTarget.m_CharStateValue.m_CurHP;

		// Steps until the first damage lands, for at most 150 steps.
		for (int i = 0; i < 30 * 5 && pTarget.m_CharStateValue.m_CurHP == fFullHP; ++i)
			PlayerLoop.Step();

		// Crit doubles the hit and the artifact adds 10%. With an attack point of 100 the expected
		// damage is (int)(100 * 2 * 1.1) = 220.
		int iExpected = (int)((double)Main.m_CharacterManager.GetAttackPoint(pSquire, false) * 2f * 1.1f);
		Assert.Equal(iExpected, (int)(fFullHP - pTarget.m_CharStateValue.m_CurHP));
		Assert.Empty(PlayerLoop.LoggedExceptions);
	}

	[Fact]
	public void MPFillsByTimeAndTheSkillFiresWhenItIsEnough()
	{
		Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
		Main.m_CharacterManager.SetCharacter(0, Hero(6, 1), false);
		Main.m_BattleManager.ResetGroupInfo();
		// SetCharacter and then ResetGroupInfo fill m_AllyCharsList, so the ally can be taken from
		// its slot 0.
		Heron pHero = Main.m_BattleManager.AddChar(Main.m_BattleManager.m_AllyCharsList[0], true, 0);
		Heron pTarget = Main.m_BattleManager.AddChar(Hero(117, 1), false, 0);
		pTarget.m_State = HeronState.Idle;
		Main.m_BattleManager.SetArmyState(true, HeronState.Battle);
		BattleMPManager pMP = Main.m_BattleManager.m_BattleMPManager;
		float fMaxMP = pMP.m_CurMP[0];
		// 100 plus 5 per star: for 6 stars, 100 + 30 = 130.
		Assert.Equal(100f + 6 * 5f, fMaxMP);							// a 6-star hero's group
		// Adding the negative maximum empties the pool, so the regeneration is measured from zero.
		pMP.AddMP(true, 0, -fMaxMP);

		PlayerLoop.RunSeconds(20f);
		// 20 s at 1% of 130 per second gives 26 MP. The band of 19% to 21% leaves room for frame
		// rounding.
		Assert.InRange((float)pMP.m_CurMP[0], 0.19f * fMaxMP, 0.21f * fMaxMP);	// 1% a second

		PlayerLoop.RunSeconds(12f);										// 40 MP (Shield Bash) is reached at about 31 s
		// By about 31 s the pool reaches 40 MP and the skill spends it. At 32 s roughly 1.3 MP is
		// left, which is below the 6.5 limit.
		Assert.True(pMP.m_CurMP[0] < 0.05f * fMaxMP);
		Assert.Empty(PlayerLoop.LoggedExceptions);
	}

	[Fact]
	public void TheFrontLineFollowsTheForemostLivingHero()
	{
		Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
		Heron pFirst = Main.m_BattleManager.AddChar(Hero(1, 1), true, 0);
		Heron pSecond = Main.m_BattleManager.AddChar(Hero(2, 1), true, 0);
		Assert.Same(pFirst, Main.m_BattleManager.m_CurFrontLineHeron);

		PlayerLoop.RunSeconds(2f);										// nobody ahead: the heroes walk on
		Assert.True(pFirst.transform.localPosition.x > 500f);

		AttackData pKill = new AttackData();
		pKill.m_MasterHeron = Main.m_BattleManager.AddChar(Hero(117, 1), false, 0);
		pKill.m_fAttackStr = 100000;
		// The 100000-strength hit from an enemy-side unit kills the first hero outright.
		pFirst.AddDamage(pKill, pFirst, 0);
		// One step lets the manager move the front line to the next living hero.
		PlayerLoop.Step();
		Assert.True(pFirst.isDie());
		Assert.Same(pSecond, Main.m_BattleManager.m_CurFrontLineHeron);
		Assert.Empty(PlayerLoop.LoggedExceptions);
	}
}
