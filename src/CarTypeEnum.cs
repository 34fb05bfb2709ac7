/// <summary>
/// Serializable list of ten car type identifiers, Car1 through Car10, valued from zero.
/// </summary>
[System.Serializable]
public enum CarTypeEnum
{
    Car1,
    Car2,
    Car3,
    Car4,
    Car5,
    Car6,
    Car7,
    Car8,
    Car9,
    Car10
}
