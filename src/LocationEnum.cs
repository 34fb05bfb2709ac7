/// <summary>
/// Serializable identifiers for twenty locations, Loc1 through Loc20, valued from zero upward.
/// </summary>
[System.Serializable]
public enum LocationEnum
{
    Loc1,
    Loc2,
    Loc3,
    Loc4,
    Loc5,
    Loc6,
    Loc7,
    Loc8,
    Loc9,
    Loc10,
    Loc11,
    Loc12,
    Loc13,
    Loc14,
    Loc15,
    Loc16,
    Loc17,
    Loc18,
    Loc19,
    Loc20
}
