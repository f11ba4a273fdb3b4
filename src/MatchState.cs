/// <summary>
/// Flag-style values: HasSymbolAndMatch (3) is HasSymbol (1) and HasMatch (2) combined bitwise.
/// </summary>
internal enum MatchState
{
	HasSymbol = 1,
	HasMatch = 2,
	HasSymbolAndMatch = 3
}
