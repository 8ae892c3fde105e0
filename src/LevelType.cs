/// <summary>
/// The kind of level GM_L runs. The ordinary level is read under two names, so both stand for one
/// value: CreateMap builds it as FreeCombat and EnemyBase scales it as Default.
/// </summary>
public enum LevelType
{
    Default,
    FreeCombat = Default,
    Challenge,
    Endless
}
