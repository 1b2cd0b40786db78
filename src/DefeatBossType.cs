/// <summary>
/// Boss sprite names by the chapter gate that opens once that boss is beaten (the bosses of levels
/// 20, 40, 60, 80 and 100).
/// </summary>
public enum DefeatBossType {
	king = 10001,
	knight = 10002,
	butcher = 10003,
	mayor = 10004,
	barbarian = 10005
}
